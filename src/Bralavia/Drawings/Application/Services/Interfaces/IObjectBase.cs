namespace Bralavia.Drawings.Application.Services.Interfaces
{
    /// <summary>
    /// Marks the models that render themselves as text through ToString.
    /// </summary>
    public interface IObjectBase
    {
    }
}
