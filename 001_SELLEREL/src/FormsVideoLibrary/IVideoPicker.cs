/*
 * Async contract whose single method yields a video file as a string.
 */
using System.Threading.Tasks;

namespace FormsVideoLibrary
{
	public interface IVideoPicker
	{
		Task<string> GetVideoFileAsync();
	}
}
