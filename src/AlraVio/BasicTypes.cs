/*
 * Declares the TrialMode states; Non is first, so it is the default value.
 */
namespace AlraVio
{
    public enum TrialMode
    {
        Non, Expired, Active, Extendet, Shareware, Registrated
    }
}
