namespace RenleTia
{
    /// <summary>
    /// Marks the classes that reach models and services through AbstractContextAccessor
    /// </summary>
    public interface IContextAccessor
    {
    }
}
