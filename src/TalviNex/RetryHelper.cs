/*
 * Runs an async action up to maxAttempts times, pausing delayMs after each failure, and rethrows
 * the last exception once every attempt has failed. The non-generic overload wraps its action to
 * return null so that it can reuse the generic loop.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace TalviNex
{
    public static class RetryHelper
    {
        public static async Task<T> RunAsync<T>(Func<Task<T>> action, int maxAttempts, int delayMs)
        {
            if (maxAttempts <= 0)
                throw new ArgumentOutOfRangeException(nameof(maxAttempts));
            if (delayMs <= 0)
                throw new ArgumentOutOfRangeException(nameof(delayMs));

            Exception lastException = null;

            for (int attempt = 1; attempt <= maxAttempts; attempt++)
            {
                try
                {
                    MainThreadDispatcher.Post(() => Debug.Log($"[{nameof(RetryHelper)}] {action.Method.Name} {attempt}번째 시도"));
                    // The first successful attempt returns its result and ends the loop.
                    return await action();
                }
                catch (Exception e)
                {
                    lastException = e;
                    // The delay also runs after the final failure, so 3 attempts at 200 ms wait
                    // 600 ms before throwing.
                    await System.Threading.Tasks.Task.Delay(delayMs);
                }
            }

            throw lastException ?? new Exception($"미상의 이유로 모든 시도 실패함");
        }

        public static async System.Threading.Tasks.Task RunAsync(Func<System.Threading.Tasks.Task> action, int maxAttempts, int delayMs)
        {
            // 반환값이 없는 버전을 반환값이 있는 버전으로 포워딩
            await RunAsync<object>(async () =>
            {
                await action();
                // This null result is discarded by the caller.
                return null;
            }, maxAttempts, delayMs);
        }
    }
}
