// Stands in for DarkTonic's MasterAudio: the game only imports its namespace and calls nothing in it.
namespace DarkTonic.MasterAudio
{
	internal static class MasterAudioNamespace { }
}
