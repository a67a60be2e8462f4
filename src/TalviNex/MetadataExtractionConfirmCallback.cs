/*
 * Declares a parameterless, void-returning delegate type for a confirmation callback.
 */
namespace TalviNex
{
    public delegate void MetadataExtractionConfirmCallback();
}
