/*
 * Change kinds whose int values 0, 1 and 2 get stored.
 */
namespace Common
{
    public enum EntryEnum
    {
        Add,
        Edit,
        Delete
    }
}
