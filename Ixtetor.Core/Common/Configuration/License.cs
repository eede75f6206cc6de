namespace Ixtetor.Common.Configuration;

/// <summary>
/// The program's licence. Nothing here validates one, so it is never valid.
/// </summary>
public class License
{
    public bool IsValid { get; private set; }
}
