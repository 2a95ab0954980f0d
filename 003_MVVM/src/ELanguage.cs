/*
 * Lists the two languages, Chinese and English.
 */
namespace MVVM
{
    public enum ELanguage
    {
        Chinese,
        English
    }
}
