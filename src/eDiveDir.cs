/// <summary>
/// The way a swimming creature faces (Octopus). Diver_Side keeps a private copy of its own.
/// </summary>
public enum eDiveDir
{
    left,
    right
}
