namespace Paipa
{
    /// <summary>
    /// Settings values held together: two volume levels and two on/off flags.
    /// </summary>
    public struct SettingsData
    {
        public int SfxVolume;
        public int AmbientVolume;
        public bool ShowTutorial;
        public bool UseVibration;
    }
}
