/*
 * Shows one keyword in a scrolling list: it sets the name text, shows or hides the icon, and
 * passes the same view data to every child that implements IKeywordCellUpdateContent. Those
 * children are gathered once in Initialize. Its placement comes from the KeywordContext that the
 * scroll view fills in: the vertical offset follows the scroll position, and the horizontal offset
 * follows the context's curve, scaled by UpperBound.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using FancyScrollView;
using PixelCrushers.DialogueSystem;
using Opsive.Shared.Events;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.Localization.Components;
using UnityEngine.Localization;
using UnityEngine.Events;
using GameplayIngredients;

namespace TalviNex {
    public class KeywordCell : FancyCell<KeywordCell.ViewData, KeywordScrollView.KeywordContext> {
        [SerializeField] TMP_Text _name;
        [SerializeField] TMP_Text _description;
        [SerializeField] Image _icon;

        /// <summary>
        /// Filled once by Initialize, and inactive children are included, so content that is hidden
        /// when the cell is built still receives updates.
        /// </summary>
        IKeywordCellUpdateContent[] _contents;

        public struct ViewData {
            public Sprite Icon;
            public string Name;
            public object ID;
            public string ActorName;

            public ViewData(object id, string name, Sprite icon, string actorName) {
                ID = id;
                Name = name;
                Icon = icon;
                ActorName = actorName;
            }
        }

        public override void Initialize() {
            _contents = GetComponentsInChildren<IKeywordCellUpdateContent>(true);
        }

        public override void UpdateContent(ViewData viewData) {
            _name.text = viewData.Name;

            foreach (var content in _contents) {
                content.UpdateContent(viewData);
            }

            // A null icon hides the icon object altogether. Otherwise SetNativeSize resizes the
            // image to the sprite's own pixel size.
            if (viewData.Icon != null) {
                _icon.sprite = viewData.Icon;
                _icon.SetNativeSize();
                _icon.gameObject.SetActive(true);
            }
            else {
                _icon.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Example with Unit 10 and CellSize 5 (unit 50): position 0.5 gives y = -25 + 25 = 0, and
        /// position 0 gives y = 25. With CellSize 4 (unit 40), position 0.5 gives -20 + 20 - 5 =
        /// -5; the even-count shift moves the centre by half a Unit. x is UpperBound scaled by the
        /// curve at 1 - position.
        /// </summary>
        public override void UpdatePosition(float position) {
            var curve = Context.PositionCurve;
            var cellSize = Context.CellSize;
            var unit = Context.Unit * cellSize;
            var y = -unit * position + unit * 0.5f + (cellSize % 2 == 0 ? -Context.Unit * 0.5f : 0);
            var ratio = curve.Evaluate(1 - position);
            var x = Context.UpperBound * ratio;

            transform.localPosition = new Vector2(x, y);
        }
    }
}
