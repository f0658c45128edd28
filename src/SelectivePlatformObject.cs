using UnityEngine;

/// <summary>
/// Hides this object at start when ComicCommon.osid is in hidePlatforms, or, if hidePlatforms is
/// empty, when it is not in showPlatforms.
/// </summary>
public class SelectivePlatformObject : MonoBehaviour {

    public int[] hidePlatforms;

    public int[] showPlatforms;

	// Use this for initialization
	void Start ()
    {
        // With both lists empty the object is left as it is.
        if (hidePlatforms == null || hidePlatforms.Length == 0)
        {
            if (showPlatforms == null || showPlatforms.Length == 0)
            {
                return;
            }
        }
        // True here means the object gets hidden.
        bool setActive = false;
        if (hidePlatforms != null && hidePlatforms.Length != 0)
        {
            foreach (int i in hidePlatforms)
            {
                if (ComicCommon.osid == i)
                {
                    setActive = true;
                }
            }
        }
        else
        {
            setActive = true;
            foreach (int i in showPlatforms)
            {
                if (ComicCommon.osid == i)
                {
                    setActive = false;
                }
            }
        }
        if (setActive)
        {
            gameObject.SetActive(false);
        }
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
