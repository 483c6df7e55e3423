/*
 * Toggles mChangeBg: AnimationStart activates it and AnimationEnd deactivates it, so the two are
 * meant to be called as a pair.
 */
using UnityEngine;

public class ChangeAlphaBg : MonoBehaviour
{
    public GameObject mChangeBg;

    public void AnimationStart()
    {
        mChangeBg.SetActive(true);
    }

    public void AnimationEnd()
    {
        mChangeBg.SetActive(false);
    }
}
