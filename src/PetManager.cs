/*
 * Spawns one UnitPet for each owned outer-visible pet, placing pet i at appear point i. It
 * rebuilds all units whenever the active or owned pets change. Pets beyond the number of appear
 * points are set invisible and are not spawned.
 */
using System.Collections.Generic;
using DataModel;
using DorroNo;
using UnityEngine;

public class PetManager : XBehaviour
{
    private PositionGroup m_petAppearPoints;
    private List<UnitPet> m_pets;

    protected override void OnInit()
{
        m_pets = new List<UnitPet>();
        m_petAppearPoints = GetComponent<PositionGroup>();

        // 보유한 펫 로드
        LoadOwnedPets();

        // 리스너 등록
        AddEventListener(EventConst.ActivePetChanged, HandleActivePetChanged);
        AddEventListener(EventConst.OwningPetChanged, HandleActivePetChanged);
    }

    private void HandleActivePetChanged(object sender, GameEventArgs e)
    {
        LoadOwnedPets();
    }

    private void LoadOwnedPets()
    {
        // Existing units are destroyed first, so every rebuild starts from an empty list.
        for(int i=0; i<m_pets.Count; i++)
        {
            Destroy(m_pets[i].gameObject);
            m_pets[i] = null;
        }
        m_pets.Clear();

        PlayerPet[] pets = GameApp.User.GetOwningOuterVisiblePets();

        int petAppearPointCount = m_petAppearPoints.GetPointCount();
        if(pets.Length > petAppearPointCount)
        {
            // Detaching OwningPetChanged while Visible is written keeps any such event sent during
            // these writes from re-entering LoadOwnedPets in the middle of the rebuild.
            RemoveEventListener(EventConst.OwningPetChanged);
            
            // For example, with 5 pets and 3 points, pets 3 and 4 are hidden.
            for(int i=petAppearPointCount; i<pets.Length; i++)
            {
                pets[i].Visible = false;
            }

            AddEventListener(EventConst.OwningPetChanged, HandleActivePetChanged);
        }
        
        for (int i = 0; i < pets.Length; i++)
        {
            // This stops at the point count, so hidden overflow pets in this array never get a
            // unit.
            if(i >= m_petAppearPoints.GetPointCount())
            {
                break;
            }

            PlayerPet playerPet = pets[i];

            Lw.Debug("LoadPet, TID: {0}, ToggleTime: {1}", playerPet.TID, playerPet.ToggleVisibleTime);
            GameObject go = ResourceManager.Instantiate("Unit-Pet", transform);
            UnitPet unitPet = go.GetComponent<UnitPet>();
            unitPet.SetDataSource(playerPet.TID);
            Vector3 pos = m_petAppearPoints.GetPointAt(i);
            go.transform.localPosition = pos;
            m_pets.Add(unitPet);
        }

    }
}
