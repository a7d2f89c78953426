namespace VoxelPlatformer {
	/// <summary>
	/// The main class.
	/// </summary>
	static class Program {
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		static void Main(string[] args) {
			// Disposes the game after Run returns, even if it throws.
			using (Game1 game = new Game1(args))
				game.Run();
		}
	}
}
