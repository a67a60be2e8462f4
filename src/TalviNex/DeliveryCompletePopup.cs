/*
 * Popup shown when a delivery request is finished; it displays the client's name and the rewards.
 * Initialized accepts two argument shapes: a legacy DeliveryUIData plus callback, or a client,
 * delivery data and callback. Any other shape throws an exception that lists the argument types.
 * Potion deliveries build their reward information before the reward view is set up. Both buttons
 * close the popup. Marking the delivery complete on the client and running the caller's callback
 * are registered together as the complete-close callback.
 */
using System;
using System.Linq;
using TalviNex.Core;
using TalviNex.Core.Delivery.Potion;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization.Components;

namespace TalviNex
{
    /// <summary>
    /// 의뢰 완료 팝업
    /// </summary>
    public class DeliveryCompletePopup : AnimatedPopup
    {
        [SerializeField] private LocalizeStringEvent _clientName;
        [SerializeField] private DeliveryRewardView _rewardView;
        [SerializeField] private SelectableUiElement _button;
        
        private static DeliveryCompletePopup _defaultPopupPrefab = null;
        
        
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        static void LoadDefaultPrefab()
        {
            _defaultPopupPrefab = LoadDefaultPrefab<DeliveryCompletePopup>();
        }
        
        public override void Initialized(NavigationalUIStack navigationalUIStack, params object[] args)
        {
            base.Initialized(navigationalUIStack, args);

            DeliveryClient args_Client;
            DeliveryData args_DeliveryOfferData;
            Action args_CloseCallback;

            // == 오버로드 체크
            
            // void Show(bool hideOtherUIs, DeliveryUIData data, Action closeCallback = null);
            if (args.Length == 2 && args[0] is DeliveryUIData deliveryUIData)
            {
                Debug.LogWarning($"[DeliveryCompletePopup] 레거시 데이터를 사용하여 " +
                                 $"표시했습니다, 이는 더 이상 사용되지 않아야 합니다.");
                
                args_Client = deliveryUIData.Client;
                args_DeliveryOfferData = deliveryUIData.DeliveryData;
                args_CloseCallback = args[1] as Action;
            }
            // void Show(bool hideOtherUIs, DeliveryClient client, DeliveryData deliveryOfferData, Action closeCallback = null);
            else if (args.Length == 3)
            {
                args_Client = args[0] as DeliveryClient;
                args_DeliveryOfferData = args[1] as DeliveryData;
                args_CloseCallback = args[2] as Action;
            }
            else
            {
                // Lists each argument's type name, or "null"; for example, a single string
                // argument produces a message ending in String.
                var argTypes = string.Join(", ", args.Select(arg => arg?.GetType().Name ?? "null"));
                throw new ArgumentException($"[DeliveryCompletePopup] 지정한 인자를 사용할 수 있는 " +
                                            $"표시 방법이 없습니다. {argTypes}");
            }


            // == 데이터 적용
            
            if (args_DeliveryOfferData is PotionDeliveryData potionDeliveryOfferData)
                potionDeliveryOfferData.CreateRewardInformation(args_Client.Key);
            
            // Runs after the potion reward information has been created above, so the view reads
            // the finished data.
            _rewardView.SetUp(args_Client, args_DeliveryOfferData);
            _clientName.StringReference = args_Client.ClientName;

            // Submit and cancel behave the same; which button was used does not affect completion.
            _button.SubmitEvent.AddListener(() => { CloseWithCallback(null); });
            _button.CancelEvent.AddListener(() => { CloseWithCallback(null); });

            AddCompletelyCloseCallback(() =>
            {
                // The client is told about completion before the caller's callback runs, so the
                // callback sees the delivery already completed.
                args_Client.DeliveryComplete(args_DeliveryOfferData);
                args_CloseCallback?.Invoke();
            });
        }

        /// <summary>
        /// Legacy form; Initialized logs a warning whenever this two-argument shape arrives.
        /// </summary>
        public static void Show(DeliveryCompletePopup popupPrefab, bool hideOtherUIs, DeliveryUIData data, Action closeCallback = null)
        {
            PopupFactory.Show(popupPrefab, hideOtherUIs, data, closeCallback);
        }
        
        public static void Show(bool hideOtherUIs, DeliveryUIData data, Action closeCallback = null)
        {
            Show(_defaultPopupPrefab, hideOtherUIs, data, closeCallback);
        }

        public static void Show(bool hideOtherUIs, DeliveryClient client, DeliveryData deliveryOfferData, Action closeCallback = null)
        {
            PopupFactory.Show(_defaultPopupPrefab, hideOtherUIs, client, deliveryOfferData, closeCallback);
        }
    }
}
