
/// <summary>
/// One value per red dot: the numbered games, then GameYS, then the app's sections.
/// </summary>
public enum RedDots { Game1, Game2, Game3, Game4, Game5, Game6, Game7, GameYS, Privaren, SkillTest, Metronome, Library, Games, Tools, Songs }
