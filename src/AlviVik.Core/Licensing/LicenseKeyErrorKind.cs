/*
 * Lists the three kinds of license key error: malformed input, an unsupported version, or a
 * signature of the wrong length.
 */
namespace AlviVik.Core.Licensing;

public enum LicenseKeyErrorKind
{
    Malformed,
    UnsupportedVersion,
    BadSignatureLength
}
