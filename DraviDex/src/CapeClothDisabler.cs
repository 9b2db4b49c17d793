/*
 * When enabled, waits until level info is available, then disables the child skinned cloth only
 * when the level's mission type is the main menu.
 */
using UnityEngine;
using System.Collections;

public class CapeClothDisabler : MonoBehaviour {
    private void OnEnable()
    {
        StartCoroutine(WaitForLeveLinfo());
    }

    private IEnumerator WaitForLeveLinfo()
    {
        // Polls once per frame end, so the value below is read only after level info has been
        // assigned.
        while (LevelOperations.CurrentLevelInfo==null)
        {
            yield return new WaitForEndOfFrame();
        }

        PersistentLevelInfo mInfo = LevelOperations.CurrentLevelInfo.Value;

        if (mInfo != null && mInfo.LevelMissionType == LevelMissionType.MainMenu)
        {
            SkinnedCloth mSkinnedCloth = gameObject.GetComponentInChildren<SkinnedCloth>();
            mSkinnedCloth.enabled = false;
        }
    }

	// Update is called once per frame
    void Update()
    {

    }
}
