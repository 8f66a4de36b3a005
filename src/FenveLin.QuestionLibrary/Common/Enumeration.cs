/*
 * Mode values for the question control's Initialize, numbered 0 to 3 in declared order.
 */
namespace FenveLin.QuestionLibrary.Common
{
    public enum Enumeration
    {
        Initialize,
        Descending,
        Ascending,
        SelectQuestion
    }
}
