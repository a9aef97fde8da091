/// <summary>
/// Lets any IInstance add itself to, or remove itself from, InstancePool.
/// </summary>
public static class InstanceExt {
    public static void AddToPool(this IInstance instance) {
        InstancePool.Add<IInstance>(instance);
    }

    public static void RemoveFromPool(this IInstance instance) {
        InstancePool.Remove<IInstance>(instance);
    }
}
