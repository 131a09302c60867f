// Stand-in for 2D Toolkit (tk2d): sprites and text meshes keep what they are given, with no art or
// mesh; the toggle button raises OnToggle and its group keeps one on; the camera has a bottom-left
// origin at 640 x 1136.
using System;
using UnityEngine;

public class tk2dSpriteDefinition
{
    public string name;
}

public class tk2dBaseSprite : MonoBehaviour
{
    public Color color = Color.white;
    public int SortingOrder;
    public string spriteName;

    public tk2dSpriteDefinition CurrentSprite => new tk2dSpriteDefinition { name = spriteName };

    public void SetSprite(string name) => spriteName = name;
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
}

public class tk2dFontData : UnityEngine.Object
{
}

public class tk2dSpriteCollectionData : UnityEngine.Object
{
}

public class tk2dTextMesh : MonoBehaviour
{
    public string text = "";
    public tk2dFontData font;
    public Color color = Color.white;

    public void Commit()
    {
    }
}

public class tk2dUIToggleButton : MonoBehaviour
{
    bool isOn;

    public event Action<tk2dUIToggleButton> OnToggle;

    public bool IsOn
    {
        get => isOn;
        set
        {
            if (isOn == value) return;
            isOn = value;
            OnToggle?.Invoke(this);
        }
    }
}

/// <summary>Turns the other buttons off when one goes on.</summary>
public class tk2dUIToggleButtonGroup : MonoBehaviour
{
    public tk2dUIToggleButton[] toggleBtns;

    void Awake()
    {
        foreach (var button in toggleBtns)
            button.OnToggle += on =>
            {
                if (!on.IsOn) return;
                foreach (var other in toggleBtns)
                    if (other != on) other.IsOn = false;
            };
    }
}

public class tk2dCameraSettings
{
    public enum OrthographicOrigin
    {
        BottomLeft
    }

    public OrthographicOrigin orthographicOrigin = OrthographicOrigin.BottomLeft;
}

public class tk2dCamera : MonoBehaviour
{
    public static tk2dCamera Instance;
    public tk2dCameraSettings CameraSettings = new tk2dCameraSettings();
    public int nativeResolutionWidth = 640, nativeResolutionHeight = 1136;

    void Awake() => Instance = this;
}
