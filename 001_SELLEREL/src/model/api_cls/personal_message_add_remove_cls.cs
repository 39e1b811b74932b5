/*
 * Carries an order id, the message's to, body and from text, and an AddPersonalMessage flag that
 * reads false until set.
 */
namespace SELLEREL.model.api_cls
{
    public class personal_message_add_remove_cls
    {
        public string OrderId { get; set; }
        public string MessageTo { get; set; }
        public string MessageBody { get; set; }
        public string MessageFrom { get; set; }
        public bool AddPersonalMessage { get; set; }
    }
}
