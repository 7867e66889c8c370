/// <summary>
/// Which of PlayerAudio's dialogue lines a counter or station asks for.
/// </summary>
public enum AudioDialogueType
{
    order,
    station,
    deliver
}
