/*
 * An interface with no members, so implementing it needs no code.
 */
namespace FenveLin.Business.Frames
{
    public interface IDBable
    {
    }
}
