/*
 * Keeps a list of enemies announced by MOLDIE_TARGET game events and answers two queries. One
 * query finds the enemy nearest the barrier within the visible range; the other finds the enemy
 * with the highest threat, taken as the numeric value of its type. The threat index is updated as
 * enemies are added and recomputed on MOLDIE_DEATH, which removes the matching id and dispatches
 * CONFIRM_KILL carrying the type. GAME_OVER and PHASE_COMPLETE empty the list. Start looks up the
 * MoldieVisiblePoint and Barrier objects before subscribing, so both must exist in the scene.
 */
using UnityEngine;
using System.Collections.Generic;

/*
    Exact counter for Moldie targeting for purposes of situational awareness
*/
public class TargetingComputer : MonoBehaviour {

	private List<BaseEnemy> targetList;
    /// <summary>
    /// Position in targetList of the highest-type enemy. It is -1 after a clear, when the list is
    /// empty and GetThreatTarget does not index it.
    /// </summary>
    private int highestThreatIndex;
    private int highestThreatRating;
    /// <summary>
    /// Horizontal gap from the visible point to the barrier; GetCurrentTarget never chooses an
    /// enemy farther away than this.
    /// </summary>
    private float visibleX;
    private Vector3 visiblePosition;
    private Vector3 resetVisiblePosition;
    private Vector3 barrierPosition;

    private void Start(){
        targetList = new List<BaseEnemy>();
        visiblePosition = GameObject.Find("MoldieVisiblePoint").transform.position;
        resetVisiblePosition = visiblePosition;
        barrierPosition = GameObject.FindGameObjectWithTag("Barrier").transform.position;
        visibleX = barrierPosition.x - visiblePosition.x;
        GameEventManager.OnEvent += ExecuteGameEvent;
    }

    private void OnDestroy(){
        GameEventManager.OnEvent -= ExecuteGameEvent;
        if ( targetList!=null ){
    		targetList.Clear();
    	}
    	highestThreatRating = 0;
    	highestThreatIndex = -1;
    }

    private void ExecuteGameEvent(GameEvent gameEvent){
        MoldicideEvent gameEventName = gameEvent.GetName();

    	if (gameEventName == MoldicideEvent.MOLDIE_TARGET){
    		BaseEnemy enemy = ((GameObject)gameEvent.GetAction()).GetComponent<BaseEnemy>();
            targetList.Add(enemy);
            // The first entry sets the threat directly. Later entries replace it only if their
            // type value is strictly higher, so ties keep the earlier enemy.
            if (targetList.Count == 1){
                highestThreatIndex = 0;
                highestThreatRating = (int)enemy.type;    
            }
            else {
                AssessThreat(enemy);
            }    		
    	}
    	else if (gameEventName == MoldicideEvent.MOLDIE_DEATH){
            int id = gameEvent.GetID();

			// Only the first matching id is removed, and CONFIRM_KILL is sent only when a match
			// exists. The type comes from the event's action, not from the list entry.
			for (int i=0; i < targetList.Count; i++)
			{
				BaseEnemy curEnemy = targetList[i];
				if (id == curEnemy.id){
                    BaseEnemy e = (BaseEnemy)gameEvent.GetAction();
                    int type = (int)e.type;

                    GameEvent confirmKill = new GameEvent(MoldicideEvent.CONFIRM_KILL, type, 0, null);
                    GameEventManager.DispatchEvent(confirmKill);

					targetList.Remove(targetList[i]);
					break;
				}
			}

            // With one enemy left, that enemy is the threat. Otherwise UpdateThreat rescans, and
            // on an empty list it leaves index 0 and rating -1.
            if (targetList.Count == 1){
                highestThreatIndex = 0;
                highestThreatRating = (int)targetList[0].type;    
            }
            else {
                highestThreatRating = 0;
                UpdateThreat();
            }   		
    	}
        else if (gameEventName == MoldicideEvent.GAME_OVER || gameEventName == MoldicideEvent.PHASE_COMPLETE){
            targetList.Clear();
            highestThreatRating = 0;
            highestThreatIndex = -1;
        }
    }

    private void UpdateThreat(){
        highestThreatRating = -1;
        highestThreatIndex = 0;

        for (int i=0; i < targetList.Count; i++){
            BaseEnemy enemy = targetList[i];
            // Starting the rating at -1 means the first enemy in a non-empty list is always taken,
            // since a byte is never below 0.
            byte rating = (byte)enemy.type;
            
            if (rating > highestThreatRating){
                highestThreatIndex = i;
                highestThreatRating = rating;
            }
        }
    }

    private void AssessThreat(BaseEnemy enemy){
        byte threatLevel = (byte)enemy.type;
        if (threatLevel > highestThreatRating){
            // A newly added enemy sits at the end of the list, so its index is Count - 1.
            highestThreatIndex = targetList.Count - 1;
            highestThreatRating = threatLevel;
        }
    }

    /****************************
     * SITUATIONAL AWARENESS
     */
    public GameObject GetCurrentTarget(){
    	GameObject target = null;

        if (targetList.Count > 0){
            // The best distance starts at visibleX, so only enemies strictly nearer the barrier
            // than the visible point qualify. With the barrier at x=5 and the point at x=-3,
            // visibleX is 8, so an enemy at x=-4 (distance 9) is skipped.
            float targetDistance = this.visibleX;

			for (int i=0; i < targetList.Count; i++)
			{
				BaseEnemy curEnemy = targetList[i];
                if (curEnemy != null) {
                    float distance = this.barrierPosition.x - curEnemy.transform.position.x;

                    //if it's closer
                    if (distance < targetDistance)
                    {	
                        target = curEnemy.gameObject;
                        targetDistance = distance;
                    }
                }
			}
		}
		return target;
    }

    public GameObject GetThreatTarget(){
        GameObject target = null;

        if (targetList.Count > 0){
            // Reads the stored index, which only the event handlers refresh.
            target = targetList[highestThreatIndex].gameObject;
        }
        return target;
    }

    public void SetCurrentTarget(BaseEnemy target){
    	// Appends the enemy without touching the threat index or rating.
    	targetList.Add(target);
    }

    /// <summary>
    /// A positive value moves the visibility point right, toward the barrier, and narrows visibleX
    /// by the same amount, keeping the two in step.
    /// </summary>
    public void ReduceVisibility(float by){
        this.visibleX -= by;

        Transform visiblePoint = GameObject.Find("MoldieVisiblePoint").transform;
        visiblePoint.position = new Vector3(visiblePoint.position.x + by,
                                            visiblePoint.position.y,
                                            visiblePoint.position.z);
    }

    public void ResetVisibility(){
        GameObject.Find("MoldieVisiblePoint").transform.position = resetVisiblePosition;
        // Uses the position cached at Start, so visibleX regains its original span after any
        // number of ReduceVisibility calls.
        visibleX = barrierPosition.x - visiblePosition.x;
    }
}
