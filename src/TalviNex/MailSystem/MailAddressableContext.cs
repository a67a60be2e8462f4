/*
 * Wraps an Addressables load of a MailAsset. LoadAsync starts the load, passes a context around
 * the finished handle to the callback, and waits until the operation is done. Whoever receives the
 * context owns the handle and releases it with Dispose once Result is no longer needed.
 */
#nullable enable

using System.Collections;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace TalviNex.MailSystem
{
  public class MailAddressableContext
  {
    public AsyncOperationHandle<MailAsset> OperationHandle;
    public MailAsset Result => OperationHandle.Result;

    public MailAddressableContext(AsyncOperationHandle<MailAsset> handle)
    {
      OperationHandle = handle;
    }

    public static IEnumerator LoadAsync(string addressablePath, System.Action<MailAddressableContext> completeCallback)
    {
      AsyncOperationHandle<MailAsset> operation = Addressables.LoadAssetAsync<MailAsset>(addressablePath);

      operation.Completed += (handle) =>
      {
        MailAddressableContext addressableContext = new MailAddressableContext(handle);
        completeCallback.Invoke(addressableContext);
      };

      yield return new UnityEngine.WaitUntil(() => operation.IsDone);
    }

    public void Dispose()
    {
      Addressables.Release(OperationHandle);
    }
  }
}
