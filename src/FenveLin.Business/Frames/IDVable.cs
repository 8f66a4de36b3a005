/*
 * A generic interface with no members; nothing inside uses T.
 */
namespace FenveLin.Business.Frames
{
    public interface IDVable<T>
    {
    }
}
