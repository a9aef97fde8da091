using UnityEngine;

public abstract class InstanceBehaviour : MonoBehaviour, IInstance {
    public virtual void Awake() {
        // Registers under the concrete runtime type, so only the first live instance of each
        // subclass is kept.
        InstancePool.Add<InstanceBehaviour>(this);
    }

    public virtual void OnDestroy() {
        // Only the pooled instance leaves the pool; an ignored second one leaves it in place.
        if (InstancePool.Get(GetType()) == (object)this)
            InstancePool.Remove<InstanceBehaviour>(this);
    }
}
