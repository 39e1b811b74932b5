/*
 * Declares the low-level HTTP verbs: GET and both POSTs yield a ReturnMessage, PUT returns its
 * payload's own type, and PUT and DELETE accept an optional token.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SELLEREL.model.api_cls;

namespace SELLEREL.Service
{
    public interface IAPIService_Provider
    {
        Task<ReturnMessage> GetAsync(string uri);
        Task<ReturnMessage> PostAsync<TResponse, TRequest>(string uri, TRequest data);
        Task<TResult> PutAsync<TResult>(string uri, TResult data, string token = "", string header = "");
        Task<ReturnMessage> PostAsync(string uri, Dictionary<string, string> dictionary_obj);

        Task DeleteAsync(string uri, string token = "");
    }
}
