/*
 * Three-state player status enum plus an interface with settable Status and Duration.
 */
using System;

namespace FormsVideoLibrary
{
	public enum VideoStatus
	{
		NotReady,
		Playing,
		Paused
	}

	public interface IVideoPlayerController
	{
		VideoStatus Status { get; set; }

		TimeSpan Duration { get; set; }
	}
}
