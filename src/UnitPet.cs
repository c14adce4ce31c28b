/*
 * Pet model whose TID is set from outside through SetDataSource, which accepts only pet TIDs.
 * After loading, it adds a pet state machine and adjusts the scale or facing for specific pet
 * TIDs.
 */
using DorroNo;
using UnityEngine;

public class UnitPet : UnitBase
{
    // 펫의 특별한 예외처리를 위해.
    private const int kMonkeyPetTID = 500005;

    // overrides
    protected override void OnInit()
    {
    }

    public void SetDataSource(int TID)
    {
        if(!TypeID.IsPet(TID))
        {
            return;
        }
        LoadAsset(TID); // Load pet unit asset
    }

    protected override string GetAssetName(int TID)
    {
        var data = FindData<DataModel.PetData>(TID);
        return data == null ? null : data.Prefab;
    }

    // Handles
    protected override void OnLoaded(GameObject instance)
    {
        var data = FindData<DataModel.PetData>(TID);
        Log.Trace("Pet '{0}' 로드 완료.", Localization.Get(data.NameKey, true));

        instance.AddComponent<PetStateMachine>();

        // Only TID 500005 gets a new scale here, and other pets keep the prefab's scale. TIDs
        // 500006 and 500101 are mirrored horizontally.
        if (TID == kMonkeyPetTID)
        {
            instance.transform.localScale = new Vector3(50f, 50f);
        }
        if(TID == 500006 || TID == 500101)
        {
            Skeleton.flipX = true;
        }
    }
}
