/*
 * Single getter through which platform code supplies a base URL string.
 */
namespace SELLEREL.interface_dependancy
{
    public interface IBaseUrl { string Get(); }
}
