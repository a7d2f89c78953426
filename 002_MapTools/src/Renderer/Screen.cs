namespace Renderer
{
    /// <summary>
    /// A screen of the game. Creating one puts it on top of ScreenStorage; the top screen is
    /// updated, handed input and drawn. A screen built with drawBelow set lets the screen under
    /// it draw too, before it does; the other two flags are not used.
    /// </summary>
    public class Screen
    {
        public Screen(bool drawBelow, bool updateBelow, bool inputBelow)
        {
            DrawBelow = drawBelow;
            ScreenStorage.PushScreen(this);
        }

        public bool DrawBelow { get; private set; }

        public virtual void Draw(TimeTracker gameTime)
        {
        }

        public virtual void Update(TimeTracker gameTime)
        {
        }

        public virtual void HandleInput(TimeTracker gameTime)
        {
        }
    }
}
