/// <summary>
/// Outcomes a dialog can report, from yes and no to rating, decline and close.
/// </summary>
public enum MNDialogResult
{
	YES,
	NO,
	RATED,
	REMIND,
	DECLINED,
	CLOSED
}
