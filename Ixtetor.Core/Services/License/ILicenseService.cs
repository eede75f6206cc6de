namespace Ixtetor.Services.License;

/// <summary>
/// The licence service the program registers; nothing asks it anything yet.
/// </summary>
public interface ILicenseService
{
}

public class LicenseService : ILicenseService
{
}
