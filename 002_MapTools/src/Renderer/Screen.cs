namespace Renderer
{
    /// <summary>
    /// A screen of the game. Creating one puts it on top of ScreenStorage; the top screen is
    /// updated, handed input and drawn. A screen built with drawBelow (or updateBelow, inputBelow)
    /// set lets the screen under it draw (be updated, take input) too, before it does.
    /// </summary>
    public class Screen
    {
        public Screen(bool drawBelow, bool updateBelow, bool inputBelow)
        {
            DrawBelow = drawBelow;
            UpdateBelow = updateBelow;
            InputBelow = inputBelow;
            ScreenStorage.PushScreen(this);
        }

        public bool DrawBelow { get; private set; }

        public bool UpdateBelow { get; private set; }

        public bool InputBelow { get; private set; }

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
