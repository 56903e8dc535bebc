/*
 * Base for pooled components: Pool calls Reset, then ResetComplete, on release.
 */
using UnityEngine;

public class PooledObject : MonoBehaviour {

    public string identifier;
    
    public virtual void Reset(){
        
    }
    
    public virtual void ResetComplete() {
        
    }
}
