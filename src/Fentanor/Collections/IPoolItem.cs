namespace Fentanor.Collections
{
    /// <summary>
    /// IPoolItem marks the objects that a pool hands out and takes back.
    /// </summary>
    public interface IPoolItem
    {
    }
}
