/*
 * OnEnable resets to the animation's sampled start pose; StartGame forwards to GameRoot.
 */
using UnityEngine;

public class ThemedMenuGui : MonoBehaviour {
	public void OnEnable () {
	    if (!animation) return;
        animation.Play();
        animation.Sample();
        animation.Stop();
	}
	
	public void StartGame () {
	   GameRoot.Instance.StartGame(); 
	}
}
