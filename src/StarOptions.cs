/// <summary>
/// Goal of a course's second star.
/// </summary>
public enum StarOptions {
    Collectibles,
    Race,
    Luggage,
    Satellites,
    Astronauts
}
