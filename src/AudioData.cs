/// <summary>
/// Plain holder for an audio id and its skip-if-playing, loop and stop-previous-audio flags, all
/// set by the constructor.
/// </summary>
public class AudioData
{
    public string _Id;
    public bool _SkipIfPlaying;
    public bool _Loop;
    public bool _StopPrevAudio;

    public AudioData(string id, bool skipIfPlaying, bool loop, bool stopPrevAudio)
    {
        _Id = id;
        _SkipIfPlaying = skipIfPlaying;
        _Loop = loop;
        _StopPrevAudio = stopPrevAudio;
    }
}
