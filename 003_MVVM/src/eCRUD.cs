/*
 * Lists the CRUD operation kinds, with None meaning no operation.
 */
namespace MVVM
{
    public enum eCRUD
    {
        None,
        Create,
        Retrive,
        Update,
        Delete
    }
}
