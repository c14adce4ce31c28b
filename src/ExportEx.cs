/*
 * Extension methods over the data rows. LocaleData.Get picks one language's text, falling back to
 * the key, and Override copies ranking fields from a ServerCoinDrop onto a StageData. The other
 * methods look up rows through the DataService from XGameApp on each call: a brick's ore TID range
 * becomes ore rows or random draws, and a stage's brick TID range becomes brick rows, a last brick
 * index, and a brick and start depth for a given index. GetBrickInfo, GetBrickDepthStart and
 * GetBricksImageIndex are all built on GetBricksInfo, which returns the rows in TID order.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;
using DorroNo;

public static class ExportEx
{
    public static string Get(this DataModel.LocaleData self, string key, string lang = "Kr")
    {
        string ret = string.Empty;
        if (lang == "Kr") ret = self.Kr;
        else if (lang == "Jp") ret = self.Jp;
        else if (lang == "Us") ret = self.Us;

        // A language other than Kr, Jp or Us, or an empty text, falls back to returning the key
        // itself.
        if (string.IsNullOrEmpty(ret) == false) return ret;
        return key;
    }

    // 랭킹 정보를 적용.
    public static void Override(this DataModel.StageData self, DataModel.ServerCoinDrop drop)
    {
        self.RankItemAppear = drop.RankItemAppear;
        self.RankItem = drop.RankItem;
    }

    // 등장 가능한 광석 리스트 반환.
    public static DataModel.OreData[] AppearOres(this DataModel.BrickData self)
    {
        var oreList = new List<DataModel.OreData>();
        // Every TID from MinOreID to MaxOreID inclusive is tried, and TIDs with no OreData row are
        // skipped, so the result may be shorter than the range.
        for (int oreID = self.MinOreID; oreID <= self.MaxOreID; oreID++)
        {
            DataService dataSvc = XGameApp.FindService<DataService>();
            var oreInfo = dataSvc.Find<DataModel.OreData>(oreID);
            if (oreInfo != null)
            {
                oreList.Add(oreInfo);
            }
        }
        return oreList.ToArray();
    }

    // 추첨된 광석 반환.
    public static DataModel.OreData[] LotteryOres(this DataModel.BrickData self, int count)
    {
        var oreList = new List<DataModel.OreData>();
        var appearOres = self.AppearOres();

        // Draws with replacement: each of the count picks is uniform over the appearing ores, and
        // the int Random.Range keeps index below Length.
        for (int i = 0; i < count; i++)
        {
            var index = UnityEngine.Random.Range(0, appearOres.Length);
            oreList.Add(appearOres[index]);
        }
        return oreList.ToArray();
    }

    //
    // 해당 Stage의 max 뎁스.
    //
    public static float GetMaxDepth(this DataModel.StageData self)
    {
        var dataSvc = XGameApp.FindService<DataService>();
        var maxBrickData = dataSvc.Find<DataModel.BrickData>(self.MaxBrickTID);
        // A missing last brick row logs a warning and gives a depth of 0.
        if (maxBrickData == null)
        {
            Log.Warning("Not found maxBrickTID - {0}", self.MaxBrickTID);
            return 0;
        }
        return maxBrickData.MaxDepth;
    }

    public static int GetBrickIndexLast(this DataModel.StageData self)
    {
        var dataSvc = XGameApp.FindService<DataService>();
        var maxBrickData = dataSvc.Find<DataModel.BrickData>(self.MaxBrickTID);
        if (maxBrickData == null)
        {
            Log.Warning("Not found 'BrickData' - {0}", self.MaxBrickTID);
            // Without the last brick row, the index is taken as the number of bricks found minus
            // one.
            return self.GetBricksInfo().Length - 1;
        }
        // Example: IndexMin 40 and Count 10 give a last index of 49.
        return maxBrickData.IndexMin + maxBrickData.Count - 1;
    }

    //
    // 해당 index가 속해있는 Brick 정보.
    //
    public static DataModel.BrickData GetBrickInfo(this DataModel.StageData self, int brickIndex)
    {
        var bricks = self.GetBricksInfo();
        // Returns the previous row once brickIndex falls below a row's IndexMin; with IndexMins 0,
        // 10 and 25, index 12 stops at the third row and returns the second. An index past the
        // last start returns the last row.
        for (int i = 1; i < bricks.Length; ++i)
        {
            var v = bricks[i];
            if (brickIndex < v.IndexMin)
            {
                return bricks[i - 1];
            }
        }
        return bricks[bricks.Length - 1];
    }

    //
    // 해당 brick의 시작 depth.
    //
    public static float GetBrickDepthStart(this DataModel.StageData self, int brickIndex)
    {
        // The first brick always starts at the surface.
        if (brickIndex == 0)
            return 0.0f;

        var depth = 0.0f;
        foreach (var v in self.GetBricksInfo())
        {
            // Walks every brick index in stage order, adding the row's Depth per index; rows
            // (IndexMin 0, Count 10, Depth 2) and index 3 give 6. An index never reached returns
            // the total depth.
            for (int i = v.IndexMin, iEnd = v.IndexMin + v.Count; i < iEnd; ++i)
            {
                if (i == brickIndex) return depth;
                depth += v.Depth;
            }
        }
        return depth;
    }

    // 스테이지에 등장하는 전체 brick 정보.
    public static DataModel.BrickData[] GetBricksInfo(this DataModel.StageData self)
    {
        var dataSvc = XGameApp.FindService<DataService>();
        var bricks = new List<DataModel.BrickData>();

        // Caps the loop at 998 lookups, so a wide TID range stops with an error and keeps only the
        // rows found so far.
        int protectCount = 999;
        for (int brickTID = self.MinBrickTID; brickTID <= self.MaxBrickTID; brickTID++)
        {
            protectCount--;
            if (protectCount <= 0) { Log.Error("Invalid brick count exception, case #2"); break; }
            var brick = dataSvc.Find<DataModel.BrickData>(brickTID);
            // Gaps in the TID range are logged and skipped.
            if (brick == null)
            {
                Log.Warning("Invalid brick TID - {0}", brickTID);
                continue;
            }
            bricks.Add(brick);
        }
        return bricks.ToArray();
    }

    public static int GetBricksImageIndex(this DataModel.StageData self, int brickIndex)
    {
        var brickInfo = self.GetBrickInfo(brickIndex);
        return brickInfo.ImageIndex;
    }
}
