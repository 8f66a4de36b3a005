/*
 * Callback types for one item changing at an index, or a clear.
 */
namespace FenveLin.Controls.TabControl.Helpers
{
    public delegate void CollectionChange(int index, object value);
    public delegate void CollectionClear();
}
