/*
 * Asynchronous REST transport: header setting plus typed GET, POST, PUT and DELETE on relative
 * URIs. Single-type overloads serve calls whose request and response share one type. It is
 * disposable.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Welsarex.Asgard.Backend.ApiClient
{
    internal interface IAsyncRestfulClient : IDisposable
    {
        void SetHeader(string key, string value, bool replaceExisting = true);

        Task<T> Get<T>(string uri);

        Task<Byte[]> GetByteArray(string uri);

        Task<IEnumerable<T>> GetAll<T>(string uri);

        Task<T> Post<T>(string uri, T model);
        Task<TReturn> Post<TParam, TReturn>(string uri, TParam model);

        Task<T> Put<T>(string uri, T model);
        Task<TReturn> Put<TParam, TReturn>(string uri, TParam model);

        Task<bool> Delete(string uri);
    }
}
