/*
 * Seven survey question kinds, numbered 0 to 6 by declaration order.
 */
namespace dslrBooth.Core.Survey
{
    public enum QuestionType
    {
        ShortAnswer,
        LongAnswer,
        MultipleChoice,
        Email,
        Phone,
        MultipleOptions,
        Rating
    }
}
