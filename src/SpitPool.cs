/*
 * Keeps one lazily created shared SpitPool whose check-in just uses PoolManager's behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpitPool : PoolManager {

    public static SpitPool instance;
    private SpitPool() {

    }
    //Returns the instance of the singleton
    public static SpitPool GetInstance() {
        // Built on the first call only, so later calls get that same object.
        if (instance == null) {
            instance = new SpitPool();
        }
        return instance;
    }

    public override void CheckIn(PooledObject pooledObject) {
        base.CheckIn(pooledObject);
    }
}
