/*
 * Lists social link kinds. CommonSocial is 0 and is the default value.
 */
namespace Survival.Windows
{
    public enum SocialType
    {
        CommonSocial,
        Instagram,
        Telegram
    }
}
