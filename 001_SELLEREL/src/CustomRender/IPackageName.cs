/*
 * Contract exposing one read-only PackageName string for an implementer to supply.
 */
namespace SELLEREL.CustomRender
{
    public interface IPackageName
    {
        string PackageName { get; }
    }
}
