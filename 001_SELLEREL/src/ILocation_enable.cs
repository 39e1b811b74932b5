/*
 * Interface with one async method, loc, yielding a string.
 */
using System.Threading.Tasks;

namespace SELLEREL
{
    public interface ILocation_enable
    {
        Task<string> loc();
    }
}
