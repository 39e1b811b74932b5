/*
 * Carries only the AddressId string that names which address to delete.
 */
namespace SELLEREL.model.api_cls
{
    public class delete_add_cls
    {
        public string AddressId { get; set; }
    }
}
