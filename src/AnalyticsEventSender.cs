/*
 * Collects the end-of-level stats from GameplayController, together with the current level name
 * and the endResult set on this component, and passes them to AnalyticsController. SendStartData
 * should run for a level before SendEndData, because the end event reuses state saved at the
 * start.
 */
using Solvorio.Gameplay;
using UnityEngine;

public class AnalyticsEventSender : MonoBehaviour {
    public EndLevelResult endResult;
   
    public void SendEndData(){ 
        EndPlayData endPlayData = new EndPlayData(
            MadLevelManager.MadLevel.currentLevelName, 
            endResult,
            GameplayController.Instance.coins,
            GameplayController.Instance.totalGamePlay,
            GameplayController.Instance.getStarsCount,
            GameplayController.Instance.getIntels,
            GameplayController.Instance.revivecount,
            GameplayController.Instance.getMelritecAmount);
       
        AnalyticsController.SendEndLevelEvent(endPlayData);
    }

    public void SendStartData(){
        AnalyticsController.SendStartLevelEvent(MadLevelManager.MadLevel.currentLevelName);
    }
}
