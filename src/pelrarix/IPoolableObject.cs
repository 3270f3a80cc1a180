namespace pelrarix
{
    /// <summary>
    /// Marks objects a pool manages; pools work with PoolableObject directly.
    /// </summary>
    public interface IPoolableObject
    {
    }
}
