/// <summary>
/// Four profiling slots: update, draw, input handling and PROF_FULL.
/// </summary>
public enum ProfileTypes { PROF_UPDATE1, PROF_DRAW1, PROF_HANDLEINPUT1, PROF_FULL }
