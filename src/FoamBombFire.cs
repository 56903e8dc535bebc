/*
 * Tracks the charge for a foam bomb. Initialize picks a required number of weapon spawns from the
 * level number, and each WEAPON_SPAWN GUI event raises the saved BombCounter by one and fills the
 * increment image while tracking is on. When the counter reaches the requirement, the fire button
 * becomes interactable. Fire deploys the controller, zeroes the counter and clears both images.
 * Initialize must run before any events arrive, because it sets the requirement, caches the parent
 * and subscribes to GUIEventManager.OnClicked; OnDestroy unsubscribes.
 */
using UnityEngine;
using UnityEngine.UI;

public class FoamBombFire : MonoBehaviour {
	
    public AudioSource sfxPlayer;
    public AudioClip fireClip;
    public Animator bloomAnimator;
    public FoamBombController controller;
    
    public Button foamBombButton;
    public Image activeImage;
    public Image increment;
    public float incrementSpeed;
    
    /// <summary>
    /// Fraction of the bar that one spawn adds: with a requirement of 25 it is 0.04.
    /// </summary>
    private float incrementAmount;
    /// <summary>
    /// Counter value captured at Initialize and restored by Reset. Fire sets it to 0, so a later
    /// Reset does not bring back a spent charge.
    /// </summary>
    private int startAmount;


    /// <summary>
    /// Cached in Initialize, so DontTrack and Track need Initialize to have run first.
    /// </summary>
    private GameObject parent;
    private bool track;
    private int bombRequirement;
	

    public void Initialize(){
        parent = transform.parent.gameObject;
        track = true;
        //enough to activate
        int savedAmount = PlayerProfile.GetInstance().BombCounter;
        startAmount = savedAmount;

        // Without a game level, the requirement stays 0 and no event subscription is made.
        if (GUIManager.GetInstance().GameLevel != null) {
            int lvl = GUIManager.GetInstance().GameLevel.level;

            // Level -1 needs 75 spawns. Other levels step up every five levels: level 17 falls
            // under 20 and needs 30, and level 45 or above needs 95.
            if (lvl == -1) {    //tutorial
                bombRequirement = 75;
            } else if (lvl <15) {
                bombRequirement = 25;
            } else if (lvl < 20) {
                bombRequirement = 30;
            } else if (lvl < 25) {
                bombRequirement = 35;
            } else if (lvl < 30) {
                bombRequirement = 45;
            } else if (lvl < 35) {
                bombRequirement = 55;
            } else if (lvl < 40) {
                bombRequirement = 65;
            } else if (lvl < 45) {
                bombRequirement = 80;
            } else {
                bombRequirement = 95;
            }

            //already enough 
            if (savedAmount >= bombRequirement) { 
                ActivateFireButton();
            }

            // The bar starts at saved over required, so 10 of 25 gives 0.4.
            increment.fillAmount = (float)PlayerProfile.GetInstance().BombCounter / (float)bombRequirement;
            incrementAmount = 1.0f / bombRequirement;

            //register for weapon spawn events
            GUIEventManager.OnClicked += ExecuteGUIEvent;

            this.enabled = false;             //don't update yet
        }

        controller.SwapWord(true);
    }
    
    private void OnDestroy(){
        //deregister from weapon spawn events
        GUIEventManager.OnClicked -= ExecuteGUIEvent;
    }

    /// <summary>
    /// Puts the saved counter back to its value at Initialize or at the last Fire; the images and
    /// the button are left unchanged.
    /// </summary>
    public void Reset(){
        PlayerProfile.GetInstance().BombCounter = startAmount;
    }

    //======================= STATE CONTROL =======================
    public void Fire(){
        if  (AudioDirector.Instance.sfxOn)
        {
            sfxPlayer.clip = fireClip;
            sfxPlayer.Play();
        }

        controller.Deploy();
        PlayerProfile.GetInstance().BombCounter = 0;
        startAmount = 0;
        PlayerProfile.GetInstance().UpdateFoamBomb();
        GUIManager.GetInstance().Taunt(); 
        foamBombButton.interactable = false;
        activeImage.fillAmount = 0.0f;
        increment.fillAmount = 0.0f;
    }

    //========================== EVENT HANDLING ===================
    protected virtual void ExecuteGUIEvent(GameEvent gameEvent) {
		  // Spawn events are ignored while DontTrack is in effect.
		  if (track){
			  //increment on weapon spawn event
			  if (gameEvent.GetName() == MoldicideEvent.WEAPON_SPAWN) {
                    Increment();
			  }
		  }   
    }
    
    public void Increment()
    {
        // Returns early once full, so increments from events never push the counter past the
        // requirement.
        if (PlayerProfile.GetInstance().BombCounter >= bombRequirement){
            return;
        }

        PlayerProfile.GetInstance().BombCounter++;
        bloomAnimator.SetTrigger(GUIManager.GetInstance()._triggerFoamLoad);
        increment.fillAmount += incrementAmount;

        if (PlayerProfile.GetInstance().BombCounter >= bombRequirement) {
            ActivateFireButton();
        }
    }

    public void Lock(){
        foamBombButton.interactable = false;
    }

    public void Unlock(){
        // Re-enables the button only when the charge is full, so Unlock cannot make an uncharged
        // bomb fireable.
        if (PlayerProfile.GetInstance().BombCounter >= bombRequirement){
            foamBombButton.interactable = true;
        }
    }

    /// <summary>
    /// Hides the parent object and stops counting; Track reverses both.
    /// </summary>
    public void DontTrack(){
        parent.SetActive (false);
        track = false;
    }

    public void Track(){
        parent.SetActive(true);
        track = true;
    }

    private void ActivateFireButton(){
        activeImage.fillAmount = 1.0f;
        foamBombButton.interactable = true;
    }
}
