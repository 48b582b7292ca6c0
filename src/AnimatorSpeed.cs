/*
 * Sets the attached Animator's playback speed every frame to the cross-platform vertical input
 * axis.
 */
using UnityEngine;

    public class AnimatorSpeed : MonoBehaviour
    {
    	private Animator anim;
    	private float vertical;
    	
    	private void Start () 
    	{
    		anim = GetComponent<Animator>();
    	}
    	
    	private void Update () 
    	{
    		vertical = UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxis("Vertical");
    		// Skipped when Start found no Animator; a centred axis gives speed 0, pausing
    		// playback.
    		if (anim) anim.speed = vertical;

    	}
	
}
