/*
 * Defines the top-level delivery page that the system bridge drives. It holds the result presenter
 * and the input-form presenter, along with the page's title and prompt texts and its category
 * list. It raises input events such as cursor moves, category changes, close, submit and
 * auto-fill, which the bridge subscribes to while it is connected.
 */
using System;
using System.Collections.Generic;
using TalviNex.UI.Core.UVMP.Shared;
using TalviNex.UI.NewDelivery.Shared.Models;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex.UI.NewDelivery.Shared
{
    public interface INewDeliveryPageUIBridgePresenter : IBridgePresenter, IPresenter
    {
        INewDeliveryResultUIBridgePresenter ResultPresenter { get; }
        INewDeliveryInputFormBridgePresenter InputFormPresenter { get; }

        bool ReadOnlyMode { get; set; }

        string Title { get; set; }

        string ContentTitle { get; set; }

        string AutoFillOffersPrompt { get; set; }

        string ClosePrompt { get; set; }

        string SubmitPrompt { get; set; }

        bool IsAutoFillOffersAvailable { get; set; }

        int CategoryIndex { get; }

        void ClearCategories();

        void SetCategories(
            IEnumerable<INewDeliveryCategoryItemUISchema> categoryItems);

        void FocusInputFormView();

        /// <summary>
        /// The bridge yields on the returned instruction inside a coroutine and passes Refresh as
        /// the callback, so the page content reloads as part of the blink.
        /// </summary>
        YieldInstruction PlayBlinkEffect(
            Action callback);

        void ClosePage();

        void HidePage();

        event Action<int> OnCategoryChange;

        event Action<int> OnCursorMoveX;

        event Action OnClose;

        event Action OnSubmit;

        event UnityAction OnAutoFillOffers;

        event UnityAction OnAfterBlink;
    }
}
