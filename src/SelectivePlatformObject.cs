/*
 * Deactivates this GameObject at start depending on ComicCommon.osid. A non-empty hidePlatforms
 * wins and hides the object on a match; otherwise a non-empty showPlatforms hides it unless osid
 * is listed. With both empty nothing changes; showPlatforms {1, 2} with osid 3 hides it.
 */
using UnityEngine;

public class SelectivePlatformObject : MonoBehaviour {

    public int[] hidePlatforms;

    public int[] showPlatforms;

	// Use this for initialization
	void Start ()
    {
        if (hidePlatforms == null || hidePlatforms.Length == 0)
        {
            if (showPlatforms == null || showPlatforms.Length == 0)
            {
                return;
            }
        }
        bool hide = false;
        if (hidePlatforms != null && hidePlatforms.Length != 0)
        {
            foreach (int platform in hidePlatforms)
            {
                if (ComicCommon.osid == platform)
                {
                    hide = true;
                }
            }
        }
        else
        {
            // Hidden by default here; any listed match shows it.
            hide = true;
            foreach (int platform in showPlatforms)
            {
                if (ComicCommon.osid == platform)
                {
                    hide = false;
                }
            }
        }
        if (hide)
        {
            gameObject.SetActive(false);
        }
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
