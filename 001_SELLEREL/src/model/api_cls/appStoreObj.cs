/*
 * Shapes a store lookup reply: a result count plus a list of entries, each holding a store link
 * and a version string.
 */
using System.Collections.Generic;

namespace SELLEREL.model.api_cls
{
    public class appStoreObj
    {
        public int resultCount { get; set; }
        public List<appSample> results { get; set; }
    }
    public class appSample
    {
        public string trackViewUrl { get; set; }
        public string version { get; set; }
    }
}
