/*
 * Pairs an order id with a list of order lines held as plain strings.
 */
using System.Collections.Generic;

namespace SELLEREL.model.api_cls
{
    public class post_is_a_gift_cls
    {
        public string OrderId { get; set; }
        public List<string> OrderLines { get; set; }
    }
}
