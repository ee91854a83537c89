/*
 * Plain loading overlay that opens and closes on UIEvent's simple loading events, with no
 * animation triggers of its own.
 */
using UnityEngine;

public class LoadingSimpleUI : BaseLoading
{
    void OnEnable()
    {
        UIEvent.startSimpleLoadingE += ShowLoading;
        UIEvent.finishSimpleLoadingE += CloseLoading;
    }

    void OnDisable()
    {
        UIEvent.startSimpleLoadingE -= ShowLoading;
        UIEvent.finishSimpleLoadingE -= CloseLoading;
    }
}
