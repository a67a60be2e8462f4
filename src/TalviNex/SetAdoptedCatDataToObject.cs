/*
 * Assigns the adopted cat's data asset to the CatController on DummyCatObject, then calls
 * OnCreated once the asset is in place.
 */
using NodeCanvas.Framework;

using ParadoxNotion.Design;

using UnityEngine;

using TalviNex.Cat;

namespace TalviNex
{
    [Category("✫ TalviNex/Utility")]

    [Description("게임 오브젝트에 고양이 데이터를 입력합니다.")]
    public class SetAdoptedCatDataToObject : global::NodeCanvas.Framework.ActionTask
    {
        public BBParameter<GameObject> DummyCatObject;
        protected override void OnExecute()
        {
            // DummyCatObject must carry a CatController.
            var cat = DummyCatObject.value.GetComponent<CatController>();
            cat.CatDataAsset = CatDataManager.GetAdoptedCatDataAsset();
            cat.OnCreated();
            
            EndAction(true);
        }
    }
}
