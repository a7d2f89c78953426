namespace Renderer3D
{
    /// <summary>
    /// Grid renderer handed to AnimComponentInstance.UpdateState; the state update draws nothing
    /// through it yet.
    /// </summary>
    public class GridRenderHandler
    {
    }
}
