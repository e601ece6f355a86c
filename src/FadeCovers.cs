using UnityEngine;


public class FadeCovers : MonoBehaviour
{
    //object to store the material
    public Material[] covers;

    //object to store the parent
    public GameObject coversParent;

    public void CoversOn()
    {
        // A fade-out still running would hide the parent again once it ends.
        StopCoroutine("FadeSideCoversOut");
        coversParent.SetActive(true);
        // The parent must be active before the coroutine starts, or the covers fade in while
        // hidden.
        StartCoroutine(FadeSideCoversIn(0.25f));
    }

    public void CoversOff()
    {
        StartCoroutine("FadeSideCoversOut", 0.25f);
    }

    // Use this for initialization
    void Start()
    {
        // Only the first material is ever faded; this sets the starting alpha to 0.7.
        covers[0].color = new Color(0, 0, 0, 0.7f);
    }

    public System.Collections.IEnumerator FadeSideCoversIn(float time)
    {
        // Each frame adds deltaTime / time to the progress, so with time 0.25 the fade finishes
        // after about a quarter second whatever the frame rate.
        float degradeRate = 1 / time;
        float progress = 0;

        // Progress may overshoot 1 on the last frame; Lerp clamps it, so alpha stops exactly at
        // 0.7.
        while (progress < 1)
        {
            progress += degradeRate * Time.deltaTime;

            //saves a gradient value in a float variable for every frame calculated
            float gradient = Mathf.Lerp(0, 0.7f, progress);

            //generates a new color every frame with the gradient value as alpha value
            Color col = new Color(0, 0, 0, gradient);

            //saves the generated color to the side cover's material
            covers[0].color = col;
            yield return null;
        }

    }

    public System.Collections.IEnumerator FadeSideCoversOut(float time)
    {
        float degradeRate = 1 / time;
        float progress = 0;

        while (progress < 1)
        {
            progress += degradeRate * Time.deltaTime;

            //saves a gradient value in a float variable for every frame calculated
            float gradient = Mathf.Lerp(0.7f, 0, progress);

            //generates a new color every frame with the gradient value as alpha value
            Color col = new Color(0, 0, 0, gradient);

            //saves the generated color to the side cover's material
            covers[0].color = col;
            yield return null;
        }
        // The parent is hidden only after alpha reaches 0, so the covers never vanish mid-fade.
        coversParent.SetActive(false);
    }
}
