/*
 * Buffers JSON log lines in a shared list and ships them to PlayFab as custom telemetry events.
 * Callers queue lines with AddEvent and then call SendAsync, which allows one send at a time:
 * later calls wait in a queue, and the finally block of each send starts the next one. A send
 * takes the whole buffer under a lock and turns each line into EventContents named by its
 * SchemaName field. It sends those in chunks of 100, with retries and a pause between chunks, then
 * sends one report event with the totals. Unity logging is posted through MainThreadDispatcher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using UnityEngine;
using PlayFab.EventsModels;
using TalviNex.Utility.Runtime;

namespace TalviNex
{
    public static class PlayFabTelemetrySender 
    {
        #region PlayFab 변수
        /// <summary>
        /// Guards _pendingLogs. The list is swapped out during a send, so read the field only while
        /// holding this lock.
        /// </summary>
        private static readonly object _eventListLock = new object();
        private static List<string> _pendingLogs = new List<string>();
        private static readonly string _namespace = "custom";
        #endregion
        #region 비동기 요청 처리 변수
        /// <summary>
        /// Guards _inFlightSend and _pendingRequests. Each queued completion source is later given
        /// the Task that its waiting caller will observe.
        /// </summary>
        private static readonly object  _sendLock = new object();
        private static Task<bool> _inFlightSend;
        private static readonly Queue<TaskCompletionSource<Task<bool>>> _pendingRequests = new Queue<TaskCompletionSource<Task<bool>>>();
        #endregion
        #region 이벤트 전송 설정 변수
        internal static readonly int MAX_EVENTS_PER_CHUNK = 100; // 1회 전송시 최대 이벤트 수
        /// <summary>
        /// Value is in seconds. Example: 250 events make 3 chunks and 2 pauses, about 6 minutes of
        /// waiting plus send time.
        /// </summary>
        private static readonly float SENDING_DELAY_PER_CHUNK = 180f; // 1회 전송 후 다음 전송까지 대기 시간
        #endregion
        #region 이벤트 전송 실행 함수
        /// <summary>
        /// Internal and assignable, so it can be replaced. Every chunk and the final report go
        /// through this delegate.
        /// </summary>
        internal static Func<List<EventContents>, Task<WriteEventsResponse>> _sendCore = async (List<EventContents> contentsList) =>
        {
            return await PlayFabTasks.WriteTelemetryEventsAsync(GetRequest(contentsList));
        };
        #endregion

        /// <summary>
        /// 전송이 끝난 후 마지막에 전송되는 리포트 이벤트에 사용되는 키, 기본값은 null
        /// </summary>
        public static string ReportKey;

        /// <summary>
        /// 전송 대기중인 이벤트 수
        /// </summary>
        internal static int BufferedEventCount
        {
            get
            {
                lock (_eventListLock)
                {
                    return _pendingLogs.Count;
                }
            }
        }

        /// <summary>
        /// PlayFabTelemetrySender를 초기화합니다. 전송 대기중인 이벤트들을 전부 삭제합니다.
        /// </summary>
        public static void Initialize()
        {
            lock (_eventListLock)
            {
                _pendingLogs.Clear();
            }
        }
        // 외부에서 이벤트를 전송하기 위해 리스트에 추가할 때 사용
        public static void AddEvent(string log)
        {
            lock (_eventListLock)
            {
                _pendingLogs.Add(log);
            }
        }
        
        /// <summary>
        /// Returns the running send's replacement for queued callers. Unwrap flattens the
        /// Task&lt;Task&lt;bool&gt;&gt;. RunContinuationsAsynchronously keeps a caller's
        /// continuation from running inline inside the finally block that calls SetResult.
        /// </summary>
        public static Task<bool> SendAsync(CancellationToken cancellationToken)
        {
            lock (_sendLock)
            {
                if (_inFlightSend != null && !_inFlightSend.IsCompleted)
                {
                    var request = new TaskCompletionSource<Task<bool>>(TaskCreationOptions.RunContinuationsAsynchronously);
                    _pendingRequests.Enqueue(request);
                    return request.Task.Unwrap();
                }

                _inFlightSend = SendInternalAsync(cancellationToken);
                return _inFlightSend;
            }
        }

        /// <summary>
        /// Returns false for an empty buffer, for cancellation and for errors other than the two
        /// PlayFab exception types, which are logged and rethrown. The finally block still runs on
        /// every one of these exits.
        /// </summary>
        private static async Task<bool> SendInternalAsync(CancellationToken cancellationToken) 
        {
            List<string> sendingLogs = new List<string>();
            bool isSucceed = false;
            try
            {
                lock (_eventListLock)
                {
                    if (!CheckValidation(out string failReason))
                    {
                        MainThreadDispatcher.Post(() =>
                        {
                            Debug.LogError("[PlayFabTelemetrySender] 유효성 검사 실패. 이벤트 전송 중지\n실패 사유: " + failReason);
                        });
                        return false;
                    }
                    // The buffer is taken whole and replaced, so AddEvent calls made during the
                    // long send land in the new list for a later send. Taken lines are not put
                    // back if this send fails.
                    sendingLogs = _pendingLogs;
                    _pendingLogs = new List<string>();
                }
                // 전송에 사용 될 EventContents 리스트
                List<EventContents> eventContentsList = sendingLogs.Select(CreateNewEventContents).ToList();
                // 청크당 최대 이벤트 수만큼 묶어서 분할
                var chunks = ChunkEventByCount(eventContentsList, MAX_EVENTS_PER_CHUNK);
                // 로그 문자열로 표시할 문자열
                string logLines = string.Empty;

                int sentCount = 0;
                int doneCount = 0;
                int chunkNumber = 1;
                foreach (List<EventContents> chunk in chunks)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    MainThreadDispatcher.Post(() => Debug.Log($"[{nameof(PlayFabTelemetrySender)}] 청크 {chunks.Count()} 중 {chunkNumber}번째 전송 중"));
                    WriteEventsResponse response = await RetryHelper.RunAsync(() => 
                        _sendCore.Invoke(chunk), 
                        PlayFabVariables.SEND_EVENT_MAX_ATTEMPTS, 
                        PlayFabVariables.SEND_EVENT_DELAY_MS);
                    logLines += AppendLog(chunk);
                    sentCount += chunk.Count;
                    // sentCount counts events submitted, while doneCount counts IDs PlayFab
                    // returned. A null response or null ID list adds 0.
                    doneCount += response?.AssignedEventIds?.Count ?? 0;
                    // No pause follows the last chunk. With 3 chunks, the pauses come after chunks
                    // 1 and 2.
                    if (chunkNumber < chunks.Count())
                    {
                        await System.Threading.Tasks.Task.Delay(TimeSpan.FromSeconds(SENDING_DELAY_PER_CHUNK));
                        chunkNumber++;
                    }

                }

                // 최종 이벤트 전송 결과 로깅
                Log_EventDeliveredReport eventDeliveredReport = new Log_EventDeliveredReport(chunks.Count(), sentCount, doneCount, ReportKey);
                // The report goes through CreateNewEventContents like any event, so its name comes
                // from its SchemaName field. It is not counted in sentCount.
                var reports = new List<EventContents>() { CreateNewEventContents(JsonlLogWriter.ConvertToJsonLine(eventDeliveredReport)) };
                await RetryHelper.RunAsync(() => _sendCore.Invoke(reports), PlayFabVariables.SEND_EVENT_MAX_ATTEMPTS, PlayFabVariables.SEND_EVENT_DELAY_MS);
                MainThreadDispatcher.Post(() =>
                {
                    Debug.Log(BuildSuccessMessage());
                });
                string BuildSuccessMessage()
                {
                    var builder = new System.Text.StringBuilder();
                    builder.AppendLine("[PlayFabTelemetrySender] 이벤트 전송 성공 (자세히 보려면 클릭)");
                    builder.AppendLine($"이벤트 전송에 사용된 청크 갯수: {chunks.Count()}개");
                    builder.AppendLine($"전송 명령 된 이벤트: {sentCount}개, 전송 완료 된 이벤트: {doneCount}개");
                    builder.AppendLine("-----------------------------------------------------------------");
                    builder.Append(logLines);
                    return builder.ToString();
                }
                isSucceed = true;
            }
            catch (PlayFabTasks.PlayFabErrorException e)
            {
                MainThreadDispatcher.Post(() =>
                {
                    Debug.LogError("[PlayFabTelemetrySender] 전송 도중 PlayFab에서 오류 발생\n");
                    Debug.LogException(e);
                });
                throw e;
            }
            catch (PlayFab.PlayFabException e)
            {
                // 전송 도중 PlayFab에서 예외 발생
                MainThreadDispatcher.Post(() =>
                {
                    Debug.LogError("[PlayFabTelemetrySender] 전송 도중 PlayFab에서 예외 발생\n");
                    Debug.LogException(e);
                });
                throw e;
            }
            catch (Exception e)
            {
                // 이벤트 전송 최종 실패
                MainThreadDispatcher.Post(() =>
                {
                    Debug.LogError("[PlayFabTelemetrySender] 이벤트 전송 최종 실패\n");
                    Debug.LogException(e);
                });
                // Reached for OperationCanceledException from ThrowIfCancellationRequested and for
                // parse failures, as well as other errors.
                isSucceed = false;
            }
            finally
            {
                // Runs on success, early return and rethrow alike, so queued requests are served
                // even when this send failed.
                TaskCompletionSource<Task<bool>> next = null;
                lock (_sendLock)
                {
                    _inFlightSend = null;
                    if (_pendingRequests.Count > 0)
                    {
                        next = _pendingRequests.Dequeue();
                        // The next send is started while still holding the lock, so a concurrent
                        // SendAsync sees it in flight and queues. It runs with this send's
                        // cancellationToken.
                        _inFlightSend = SendInternalAsync(cancellationToken);
                    }
                }

                // Completed outside the lock. If the new send finds an empty buffer, the queued
                // caller gets false.
                next?.SetResult(_inFlightSend);
            }

            return isSucceed;
        }
        #region 이벤트 리스트 만들기
        #region SDK용 EventContents 생성
        /// <summary>
        /// The payload is parsed here and again in OptimizePayload. A missing SchemaName gives a
        /// null Name.
        /// </summary>
        private static EventContents CreateNewEventContents(string log)
        {
            JObject jobject = JObject.Parse(log);
            return new EventContents
            {
                EventNamespace = _namespace,
                Name = (string)jobject["SchemaName"],
                Entity = null,
                PayloadJSON = OptimizePayload(log)
            };
        }
        #endregion
        #region 이벤트 전송 갯수에 따라 분할
        /// <summary>
        /// Yields full lists before adding the next item. For example, 250 items with size 100 give
        /// 100, 100 and 50. Empty input yields nothing. The Count &gt; 0 check means a size of 0
        /// yields single-item chunks.
        /// </summary>
        private static IEnumerable<List<EventContents>> ChunkEventByCount(List<EventContents> eventContents, int chunkSize)
        {
            List<EventContents> chunk = new List<EventContents>();
            foreach (var eventContent in eventContents)
            {
                if (chunk.Count > 0 && chunk.Count >= chunkSize)
                {
                    yield return chunk;
                    chunk = new List<EventContents>();
                }
                chunk.Add(eventContent);
            }
            if (chunk.Count > 0) yield return chunk;
        }
        #endregion
        #region JSON 페이로드 최적화
        /// <summary>
        /// JToken.ToString() writes indented JSON, so the payload carries line breaks that
        /// AppendLog later strips.
        /// </summary>
        private static string OptimizePayload(string log)
        {
            JObject jObject = JObject.Parse(log);
            jObject.Remove("SchemaName");
            return jObject.ToString();
        }
        #endregion
        #endregion
        #region 이벤트 전송 단계별 함수
        #region 이벤트 전송 명령 유효성 검사
        /// <summary>
        /// Called only while _eventListLock is held by SendInternalAsync.
        /// </summary>
        private static bool CheckValidation(out string failReason)
        {
            if(_pendingLogs == null || _pendingLogs.Count == 0)
            {
                failReason = "등록된 이벤트가 없습니다.";
                return false;
            }
            failReason = null;
            return true;
        }
        #endregion
        #region 이벤트 전송 명령 요청 조건 설정

        private static WriteEventsRequest GetRequest(List<EventContents> eventContents) => new WriteEventsRequest() { Events = eventContents };
        #endregion
        #endregion
        #region 로그 뭉치 문자열로 조합
        /// <summary>
        /// Numbering restarts at 1 for each chunk. Removing CR, LF, braces and quotes leaves the
        /// indentation spaces inside each line.
        /// </summary>
        private static string AppendLog(List<EventContents> contents)
        {
            string FormatJsonToLog(string log)
            {
                return System.Text.RegularExpressions.Regex.Replace(log, @"[\r\n{}""]", "");
            }
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            for(int i = 0; i < contents.Count; i++)
            {
                string logString = FormatJsonToLog(contents[i].PayloadJSON);
                builder.AppendLine($"{i + 1}. {contents[i].Name}, {logString}");
            }
            return builder.ToString();
        }
        #endregion
    }

}
