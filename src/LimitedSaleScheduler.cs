using System;
using DorroNo;
using DorroNo.External;
using DorroNo.Network;
using UnityEngine;
using DataModel;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using PlayFab.Json;

using Newtonsoft.Json;

/// <summary>
/// 기간 한정 판매 스케쥴링을 관리하게될 클래스.
/// 
/// 조건
/// 1. 상품 구매 가능 기간 & 전체 구매 가능 조건.
/// 2. 이미 소유하고 있으면 보여선 안됨.
/// </summary>
public class LimitedSaleScheduler
{
    /// <summary>
    /// Saved schedules whose DataVersion differs from this value are deleted on load, so raising it
    /// discards every stored sale schedule.
    /// </summary>
    public const int DataVersion = 1;
    /// <summary> 현재 기간제 팝업 상품 </summary>
    SaleSchedule m_current;

    public LimitedSaleScheduler()
    { }

    public SaleSchedule GetCurrentSaleSchedule()
    {
        return m_current;
    }

    /// <summary>
    /// Marks the current sale as bought and ends its window now, so the next update can move on to
    /// another package at once.
    /// </summary>
    public void SetCurrentPurchased()
    {
        if(m_current != null)
        {
            m_current.Purchased = true;
            // 구매 완료하였으니 시간 리셋.
            m_current.UtcEnded = DateTime.UtcNow;
            m_current.UtcNext = DateTime.UtcNow;

            SaveCurrentSaleSchedule();
        }
    }

    /// <summary>
    /// Reloads the stored schedule and decides to keep it, advance to the next package, or drop it;
    /// with no DataService the previous state is left untouched.
    /// </summary>
    public void UpdateCurrent()
    {
        var dataService = XGameApp.FindService<DataService>();
        if (dataService == null)
            return;

        var shopDataList = dataService.GetValues<ShopData>();
        m_current = null;
        
        m_current = LoadSaleSchedule();                
        if (m_current != null)
        {
            // 현재 판매 상품이 있는 경우.
            if (CanSaleFromShopData(shopDataList) == true &&
                m_current.CanSale() == true)
            {
                // 저장된 시퀀스가 기준일을 만족시키는 경우.
                // 현재 판매건을 그대로 진행.
            }
            else if (m_current.CanNextSale() == true)
            {
                // 기존 상품에 대한 다음 시퀀스로서 상품 선택.
                m_current = SelectNext(shopDataList);
                if (m_current != null)
                {
                    // 현재 한정 판매 정보 저장.
                    SaveCurrentSaleSchedule();
                }
                else
                {                    
                    // A null result is still saved so the stored key is deleted and a stale
                    // schedule is not reloaded.
                    SaveCurrentSaleSchedule();
                }
            }
            else
            {
                // The sale is neither valid nor ready to advance, so nothing is shown, and the
                // stored schedule is kept for a later check.
                m_current = null;
            }
        }
        else
        {
            m_current = null;

            // With no stored schedule, the first eligible package in table order starts the
            // rotation.
            m_current = GetCurrentSaleFromShopData(shopDataList);

            // 현재 한정 판매 정보 저장.
            SaveCurrentSaleSchedule();
        }
    }

    // 판매할 수 있는 이벤트 패키지 판단.
    // 판매 가능 기간 + 구매 가능 여부.
    bool CanSalableEventPackage(ShopData shopData)
    {
        // Only BuyType 6 rows count as limited event packages.
        if (shopData.BuyType != 6)
            return false;

        if (shopData.SaleStart > DateTime.UtcNow || shopData.SaleEnded < DateTime.UtcNow)
            return false;

        // 구매 한정 체크.        
        if (ShopHelper.HasLimitedBuyingRecord(shopData))
            return false;

        return true;
    }

    // 다음 기간 한정 판매 상품 선택.
    SaleSchedule SelectNext(ShopData[] shopDataList)
    {
        int itemTid = 0;
        if (m_current != null)
        {
            itemTid = m_current.ItemTid;
        }        

        // 첫번째로 현재 상품 이후 탐색.
        for (int i = 0; i < shopDataList.Length; i++)
        {
            var shopData = shopDataList[i];
            if (CanSalableEventPackage(shopData) == true &&
                shopData.TID > itemTid)
            {
                return new SaleSchedule(shopData);
            }
        }

        // 두번째로 루프 돌면서 tid순으로 넘어간다.
        for (int i = 0; i < shopDataList.Length; i++)
        {
            var shopData = shopDataList[i];
            if (CanSalableEventPackage(shopData) == true &&
                shopData.TID < itemTid)
            {
                // This pass finds the first qualifying entry in table order, not the smallest TID.
                return new SaleSchedule(shopData);
            }
        }

        // 세번째는 정의되지 않았으면 처음것 부터.
        for (int i = 0; i < shopDataList.Length; i++)
        {
            var shopData = shopDataList[i];
            if (CanSalableEventPackage(shopData) == true)
            {
                return new SaleSchedule(shopData);
            }
        }
        return null;
    }

    // 현재 판매중인 시퀀스 스케쥴 반환
    SaleSchedule GetCurrentSaleFromShopData(ShopData[] shopDataList)
    {
        for (int i = 0; i < shopDataList.Length; i++)
        {
            var shopData = shopDataList[i];
            if (shopData.BuyType != 6)
                continue;

            // Unlike the rotation check, the first selection also skips skins or pets the player
            // already owns.
            if (ShopHelper.IsOwningSkinOrPet(shopData) == true)
                continue;

            if (shopData.SaleStart > DateTime.UtcNow || shopData.SaleEnded < DateTime.UtcNow)
                continue;

            // 구매 한정 체크.        
            if (ShopHelper.HasLimitedBuyingRecord(shopData))
                continue;

            return new SaleSchedule(shopData);
        }
        return null;
    }

    /// <summary> 현재 판매중인 상품과 shopData샘플이 연관성이 있는지 확인. 판매가능 일시 체크 포함 </summary>
    bool CanSaleFromShopData(ShopData[] shopDataList)
    {
        if (m_current == null)
            return false;

        foreach (var shopData in shopDataList)
        {
            if (shopData.TID == m_current.ItemTid)
            {
                if (ShopHelper.IsOwningSkinOrPet(shopData))
                    return false;

                if (ShopHelper.HasLimitedBuyingRecord(shopData))
                    return false;

                // Rejects the sale when the shop row ended before the stored schedule started.
                if (shopData.SaleEnded < m_current.UtcStart)
                    return false;

                break;
            }
        }
        return true;
    }

    SaleSchedule LoadSaleSchedule()
    {
        // The key name is shared by load, save and delete; all of them must use the same string.
        string schedule = PlayerPrefs.GetString("LimitedSaleSchedule", null);
        
        if(string.IsNullOrEmpty(schedule))
        { return null; }

        var temp = JsonConvert.DeserializeObject<SaleSchedule>(schedule);

        // Unparseable or outdated data is removed so the next update starts fresh.
        if(temp == null)
        {
            PlayerPrefs.DeleteKey("LimitedSaleSchedule");
            return null;
        }

        if(temp.DataVersion != DataVersion)
        {
            PlayerPrefs.DeleteKey("LimitedSaleSchedule");
            return null;
        }

        return temp;
    }

    void SaveCurrentSaleSchedule()
    {
        if (m_current == null)
        {
            // 기존 정보 삭제 요청.
            PlayerPrefs.DeleteKey("LimitedSaleSchedule");
            return;
        }

        var json = JsonConvert.SerializeObject(m_current, Formatting.None);
        PlayerPrefs.SetString("LimitedSaleSchedule", json);
    }

}
