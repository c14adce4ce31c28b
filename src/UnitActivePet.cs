/*
 * Displays the user's active pet: it loads the pet given by ActivePetTID and reloads whenever an
 * active-pet-changed event supplies a new PetTID. After each load it adds the pet state machine,
 * scales the model and sets its sorting order to 7.
 */
using DorroNo;
using UnityEngine;

public class UnitActivePet : UnitBase
{
    // 펫의 특별한 예외처리를 위해.
    private const int kMonkeyPetTID = 500005;

    // overrides
    protected override void OnInit()
    {
        LoadAsset(GameApp.User.ActivePetTID);
        AddEventListener(ET_ACTIVE_PET_CHANGED, OnActivePetChanged);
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
        Log.Trace("Active Pet '{0}' 로드 완료.", Localization.Get(data.NameKey, true));

        instance.AddComponent<ActivePetStateMachine>();

        // The pet with TID 500005 is scaled to 60, while all other pets use 50.
        if(TID == kMonkeyPetTID)
        {
            instance.transform.localScale = new Vector3(60f, 60f);
        }
        else
        {
            instance.transform.localScale = new Vector3(50f, 50f);
        }

        SortingUtility group = instance.GetComponent<SortingUtility>();
        if (group != null)
        {
            group.sortingOrder = 7;
            group.Following();
        }

    }

    private void OnActivePetChanged(object sender, GameEventArgs e)
    {
        int petTID = e.GetValue<int>("PetTID");
        // LoadAsset ignores a TID equal to the current one, so an event naming the pet already
        // shown does not reload it.
        LoadAsset(petTID);
    }
}
