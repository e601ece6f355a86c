using UnityEngine;
using System.Collections;

public class GameBackground : MonoBehaviour {
    /// <summary>
    /// The plane's width comes from this fixed 16:9 ratio, not from the texture or the screen.
    /// </summary>
    private const float aspectRatio = 16f / 9f;
    public Texture2D backgroundImage;
    public AudioClip ambience;
    public float centering = 0.5f; //From 0 - 1, the horizontal depth of placement

    private System.Collections.IEnumerator Start()
    {
        // Sizing waits one frame, so it runs after the Start calls of this frame.
        yield return null;
        SetPlane();
        UserInterface.System.ResolutionDetector.ResolutionChanged += OnResolutionChanged;
        Ads.AdVendor.Banner.onBannerDisplayChanged += OnAdChanged;
    }

    void OnDestroy()
    {
        UserInterface.System.ResolutionDetector.ResolutionChanged -= OnResolutionChanged;
        Ads.AdVendor.Banner.onBannerDisplayChanged -= OnAdChanged;
    }

    void OnAdChanged(bool show, float screenPercentage)
    {
        // Resizing waits a frame after a banner or resolution change.
        StartCoroutine(SetPlaneDelay());
    }

    void OnResolutionChanged(IntVector2 newRes, bool isPortrait)
    {
        StartCoroutine(SetPlaneDelay());
    }

    System.Collections.IEnumerator SetPlaneDelay()
    {
        yield return null;
        SetPlane();
    }
    
    void SetPlane()
    {
        var cameraHeight = Camera.main.orthographicSize * 2; //height of camera in units
        var cameraWidth = cameraHeight * aspectRatio; //width of camera in units

        transform.localScale = new Vector3(cameraWidth, cameraHeight, 0.1f);   //scale the background to the screen
        GetComponent<Renderer>().material.mainTexture = backgroundImage;                  //Texture the plane
        //Center the background at the center of the screen

        var visible = cameraHeight * ScreenRatio(); //width of background visible on screen in game units
        // Example: orthographic size 5 gives height 10 and width 17.78. On a 4:3 screen the
        // visible width is 13.33 and max is 2.22. Centering 0.5 gives x 0. Centering 0 gives x
        // 8.89, which is clamped to 2.22.
        var x = -cameraWidth*centering + cameraWidth / 2; //position from the left (as a float
        var max = (cameraWidth - visible) / 2; //The middle of the screen is at 0. This is how far the left edge can ever be from the middle of the screen
        x = Mathf.Clamp(x, -max, max); //Keep the plane on the screen in case it falls off in left/right
        transform.localPosition = new Vector3(x, 0, 0); //Locate the plane in game space

        if (Puzzle.Instance == null) return;
        // This tells the puzzle that background sizing is done. It is skipped when there is no
        // puzzle.
        Puzzle.Instance.isSizingBackground = false;
    }

    private float ScreenRatio() //What portion of the background can be seen in the screen assuming no side clamping
    {
        return (float)Screen.width / Screen.height;
    }
}
