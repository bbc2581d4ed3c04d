/*
 * Shows a three-dot loading animation while it loads the level named in MainSupport.levelToLoad in
 * the background, and logs the load progress every frame until the load finishes.
 */
using UnityEngine;
using System.Collections;

public class ScriptLoader : MonoBehaviour
{
    private AsyncOperation async = null;
    private int visible = 0;
    private GameObject[] dots = new GameObject[3];

    private void Start()
    {
        dots[0] = GameObject.Find("Dot 1");
        dots[1] = GameObject.Find("Dot 2");
        dots[2] = GameObject.Find("Dot 3");
        StartCoroutine(setDots());
        StartCoroutine(loadLevel());
    }

    private void Update()
    {
        if(async != null)
            Debug.Log("%: " + async.progress);
    }

    private IEnumerator setDots()
    {
        for(int i=0; i<dots.Length; i++)
        {
            // The visible counter cycles 0, 1, 2, 3 and back to 0. At 2, dots 1 and 2 show and dot
            // 3 hides. Each pass waits 0.1 s and then starts a new copy of itself.
            if(i+1 <= visible)
                dots[i].active = true;
            else
                dots[i].active = false;
        }

        visible++;
        if(visible > 3) visible = 0;

        yield return new WaitForSeconds(0.1f);
        StartCoroutine(setDots());
    }

    private IEnumerator loadLevel()
    {
        if(MainSupport.levelToLoad != null)
        {
            async = Application.LoadLevelAsync(MainSupport.levelToLoad);
            yield return async;
            // The name is cleared only after the load completes, so a later loader finds null and
            // skips loading.
            MainSupport.levelToLoad = null;
        }
    }
}
