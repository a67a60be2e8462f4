// Stand-in for AudioToolkit.AudioCategory (ClockStone AudioToolkit): a named group of sounds sharing a volume.
namespace AudioToolkit
{
    public class AudioCategory
    {
        public string Name;
        public float Volume = 1;
    }
}
