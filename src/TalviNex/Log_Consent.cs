/*
 * Global log recording a consent value and a policy version, both kept as plain strings.
 */
namespace TalviNex
{
    public class Log_Consent : GlobalLogSchema
    {
        public string ConsentState;
        public string PolicyVersion;
        public Log_Consent(string consentState, string policyVersion, string timestamp = null) : base(timestamp)
        {
            ConsentState = consentState;
            PolicyVersion = policyVersion;
        }
    }
}
