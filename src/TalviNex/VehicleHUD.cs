/*
 * Shows the equipped vehicle on the HUD: its item icon, a category icon, a durability gauge split
 * by partition markers, and an icon that appears when mounting is not possible. On enable it finds
 * the VehicleDriver under the player object and listens for equip and unequip events. Equipping
 * fills in the icons, lays out markers for the vehicle's maximum value, and subscribes to value
 * changes that redraw the gauge fill and color. Unequipping hides the HUD and markers and drops
 * that subscription, while Update polls CanMount only while the HUD is visible.
 */
using Opsive.UltimateInventorySystem.Core;
using TalviNex.Core.ContentDatabase;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TalviNex
{
    public class VehicleHUD : MonoBehaviour
    {
        /// <summary>
        /// Units of maximum value per gauge segment, used by RearrangePartitions to work out how
        /// many markers to show.
        /// </summary>
        private const int PARTITION_UNIT_AMOUNT = 500;
        /// <summary>
        /// Pool of marker objects under the gauge, filled from its children on enable and grown by
        /// RearrangePartitions; it is never shrunk.
        /// </summary>
        private List<GameObject> _partitions = new();

        [SerializeField]
        private GameObject _hudObject = null;

        [SerializeField]
        private Image _vehicleActiveIcon = null;

        [SerializeField]
        private Image _vehicleDeactiveIcon = null;

        [SerializeField]
        private Image _vehicleCategoryIcon = null;

        [SerializeField]
        private Image _durabilityGauge = null;

        [SerializeField]
        private GameObject _partitionPrefab = null;

        /// <summary>
        /// Indexed 0 to 3 by UpdateGaugeColor, from lowest to highest durability quarter, so it
        /// needs at least four entries.
        /// </summary>
        [SerializeField]
        private Color[] _gaugeColorsByDurabilityAmount = null;

        private VehicleDriver _vehicleDriver = null;
        /// <summary>
        /// Last CanMount value drawn by Update, so the icon is refreshed only when the value
        /// changes.
        /// </summary>
        private bool _lastCanMountValue = true;


        private void OnEnable()
        {
            _hudObject.SetActive(false);

            if (_vehicleDriver == null)
            {
                _vehicleDriver = PlayerCharacterFinder.GameObject.GetComponentInChildren<VehicleDriver>();
            }

            if (_vehicleDriver)
            {
                _vehicleDriver.OnEquip += OnEquip;
                _vehicleDriver.OnUnequip += OnUnequip;
            }
            else
            {
                Debug.LogWarning($@"'Player'태그가 붙은 오브젝트가 존재 하지 않거나, 해당 오브젝트에 VehicleDriver 컴포넌트가 존재하지 않습니다.");
            }

            // Existing children of the gauge become the starting marker pool; the gauge object
            // itself is removed so only its children count as markers.
            GameObject[] partitionArray = _durabilityGauge.gameObject.GetAllChildren();
            _partitions.Clear();
            _partitions.AddRange(partitionArray);
            _partitions.Remove(_durabilityGauge.gameObject);
            ShowVehicleIcon(true);
        }

        private void OnDisable()
        {
            if (_vehicleDriver)
            {
                _vehicleDriver.OnEquip -= OnEquip;
                _vehicleDriver.OnUnequip -= OnUnequip;
            }
        }

        private void Update()
        {
            // The HUD becomes visible only through OnEquip, which needs a driver, so this check
            // also keeps the CanMount read below from running without one.
            if (_hudObject.activeSelf is false)
            {
                return;
            }

            if (_lastCanMountValue != _vehicleDriver.CanMount)
            {
                ShowVehicleIcon(_vehicleDriver.CanMount);
                _lastCanMountValue = _vehicleDriver.CanMount;
            }
        }

        private void ShowVehicleIcon(bool canMount)
        {
            // The deactivated icon is visible only when mounting is not possible.
            _vehicleDeactiveIcon.enabled = canMount is false;
        }

        private void OnEquip(VehicleController vehicleController)
        {
            IVehicle vehicle = vehicleController.Vehicle;
            Item item = vehicleController.VehicleData;
            Sprite itemIcon = Core.ContentDatabase.InventoryPredefinedRule.Default.GetItemIcon(item);
            _vehicleActiveIcon.sprite = itemIcon;
            _vehicleActiveIcon.SetNativeSize();

            // If the category has no such attribute, the category icon keeps whatever state it
            // already had.
            if (item.Category.TryGetCategoryAttributeValue("CategoryIcon", out Sprite icon))
            {
                if (icon != null)
                {
                    _vehicleCategoryIcon.gameObject.SetActive(true);
                    _vehicleCategoryIcon.sprite = icon;
                }
                else
                {
                    _vehicleCategoryIcon.gameObject.SetActive(false);
                }
            }

            RearrangePartitions(vehicle);
            // Removed again in OnUnequip, so each equip needs a matching unequip of the same
            // vehicle, or the old vehicle keeps driving this gauge.
            vehicle.OnCurrentValueChanged += OnDurabilityChanged;

            UpdateGaugeColor(vehicle.CurrentValue / vehicle.MaxValue);
            OnDurabilityChanged(vehicleController.Vehicle);
            _hudObject.SetActive(true);
        }

        private void OnUnequip(VehicleController vehicle)
        {
            _hudObject.SetActive(false);

            foreach (GameObject partition in _partitions)
            {
                partition.SetActive(false);
            }

            vehicle.Vehicle.OnCurrentValueChanged -= OnDurabilityChanged;
        }

        private void OnDurabilityChanged(IManageable manageable)
        {
            float durabilityRatio = manageable.CurrentValue / manageable.MaxValue;
            _durabilityGauge.fillAmount = durabilityRatio;
            UpdateGaugeColor(durabilityRatio);
        }

        private void RearrangePartitions(IVehicle vehicle)
        {
            float maxDurability = vehicle.MaxValue;
            // The markers split the gauge into maximum/500 segments, so an exact multiple needs
            // one marker fewer than its whole units: 1500 gives 3, then 2 markers; 1200 gives 2
            // markers; 400 gives none.
            int requiredPartitionAmount = Mathf.FloorToInt(maxDurability / PARTITION_UNIT_AMOUNT);
            if (requiredPartitionAmount >= 1 && Mathf.Approximately(maxDurability % PARTITION_UNIT_AMOUNT, 0))
            {
                --requiredPartitionAmount;
            }

            // Only missing markers are created; surplus pooled markers are not deactivated here.
            if (_partitions.Count < requiredPartitionAmount)
            {
                var spawnPartitionAmount = requiredPartitionAmount - _partitions.Count;
                for (int i = 0; i < spawnPartitionAmount; ++i)
                {
                    GameObject partition = Instantiate(_partitionPrefab, _durabilityGauge.transform);
                    partition.SetActive(false);
                    _partitions.Add(partition);
                }
            }

            float durabilityGaugeLength = _durabilityGauge.rectTransform.sizeDelta.x;
            // Markers are spaced evenly across the gauge width rather than at exact 500-unit
            // points: 2 markers on a 300-wide gauge sit at 100 and 200.
            float partitionPositionInterval = durabilityGaugeLength / (requiredPartitionAmount + 1);
            for (int i = 0; i < requiredPartitionAmount; ++i)
            {
                GameObject partition = _partitions[i];
                partition.SetActive(true);
                ((RectTransform)partition.transform).anchoredPosition = new Vector2(partitionPositionInterval * (i + 1), 0);
            }
        }

        private void UpdateGaugeColor(float currentDurabilityRatio)
        {
            const float COLOR_SELECTOR_UNIT = 1 / 4f;
            // Picks a color by durability quarter, capped at index 3 so a full gauge uses the top
            // color: a ratio of 0.6 gives floor(2.4) = 2, and 1.0 gives 4, capped to 3.
            int colorSelector = Mathf.Min(Mathf.FloorToInt(currentDurabilityRatio / COLOR_SELECTOR_UNIT), 3);
            _durabilityGauge.color = _gaugeColorsByDurabilityAmount[colorSelector];
        }
    }
}
