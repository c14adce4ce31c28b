/*
 * Spawns prefabs from a configured list, either on demand or when game events fire. Entries are
 * matched by name in GenerateByName and by trigger text in GeneratesByTrigger and the event
 * handler. OnInit registers the handler once per distinct event ID. The handler then spawns every
 * entry whose trigger equals the event's enum name. All spawning goes through Generate, which
 * picks the parent and optionally overrides the local position.
 */
using System;
using DataModel;
using DorroNo;
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

public class EventPrefabFactory : XBehaviour
{
    // 이벤트가 실행될 때 프리팹을 인스턴스한다.
    [Serializable]
    public class TriggingPrefab
    {
        public string name;

        public bool customPosition; // 회색으로 캔슬될 이 옵션을 켜고, 포지션 값을 바꾸면 프리팹의 위치가 바뀌어 진다.
        public Vector3 localPosition;

        public string trigger;
        public GameObject prefab;
        public GameObject parent; // 이펙트가 출력될 부모 위치.
    }

    /// <summary>
    /// Entries are searched in array order, and the first match wins for lookups by name.
    /// </summary>
    public TriggingPrefab[] preloads;

    public GameObject GenerateByName(string name)
    {
        for (int i = 0; i < preloads.Length; ++i)
        {
            if (preloads[i].name == name)
            {
                return Generate(preloads[i]);
            }
        }
        return null;
    }
    public GameObject[] GeneratesByTrigger(string trigger)
    {
        // Returns an empty array, not null, when nothing matches or every spawn fails.
        List<GameObject> objs = new List<GameObject>();
        for (int i = 0; i < preloads.Length; ++i)
        {
            if (preloads[i].trigger == trigger)
            {
                GameObject obj = Generate(preloads[i]);
                if (obj != null)
                {
                    objs.Add(obj);
                }
                else
                {
                    Lw.Warning("{0}, trigger({1}) found but generate failed at element {2}.", gameObject.name, trigger, i);
                }
            }
        }
        return objs.ToArray();
    }

    protected override void OnInit()
    {
        HashSet<int> registeredEventIDs = new HashSet<int>();
        for (int i = 0; i < preloads.Length; ++i)
        {
            // Entries without a trigger or prefab are skipped here. They can still be reached
            // through GenerateByName.
            if (string.IsNullOrEmpty(preloads[i].trigger) || preloads[i].prefab == null)
            {
                continue;
            }

            // Trigger text must be an exact EventIDs member name, because this Enum.Parse overload
            // is case-sensitive and throws on any other text.
            var eventTypeByString = System.Enum.Parse(typeof(EventIDs), preloads[i].trigger);
            if (eventTypeByString != null)
            {
                int eventID = (int)eventTypeByString;
                // Entries sharing a trigger register the handler once, and each call spawns every
                // matching entry.
                if (registeredEventIDs.Add(eventID))
                {
                    AddEventListener(eventID, HandleInstantiatePrefab);
                }
            }
        }
    }

    private void HandleInstantiatePrefab(object sender, GameEventArgs e)
    {
        EventIDs eventEnum = (EventIDs)e.EventID;
        string eventString = eventEnum.ToString();

        for (int i = 0; i < preloads.Length; ++i)
        {
            // Includes entries with a null prefab that share a trigger with a valid one. For
            // those, Generate logs a warning and returns null, so no debug line is written.
            if (preloads[i].trigger == eventString)
            {
                if (Generate(preloads[i]) != null)
                    Lw.Debug("<{1}> Instantiate, {0}", preloads[i].prefab.name, eventString);
            }
        }
    }

    private GameObject Generate(TriggingPrefab item)
    {
        if (item.prefab == null)
        {
            Lw.Warning("{0}, prefab is null", gameObject.name);
            return null;
        }

        GameObject go;
        // Without a parent, the spawn becomes a child of this factory's own transform.
        if (item.parent != null)
        {
            // Instantiate with a parent keeps the prefab's local transform, so its stored local
            // position is applied relative to the chosen parent.
            go = Instantiate(item.prefab, item.parent.transform) as GameObject;
        }
        else
        {
            go = Instantiate(item.prefab, transform) as GameObject;
        }

        if (item.customPosition)
        {
            // When enabled, this overrides the local position only; rotation and scale stay as in
            // the prefab.
            go.transform.localPosition = item.localPosition;
        }
        
        return go;
    }
}
