/// <summary>
/// In the order of the region dropdown's options.
/// </summary>
public enum ServerRegion
{
    Best,
    Australia,
    Canada,
    Europe,
    Japan,
    Singapore,
    SouthAmerica,
    USEeast,
    USWest
}
