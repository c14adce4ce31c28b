using DorroNo;
using Newtonsoft.Json;
using System;
using Newtonsoft.Json.Linq;
using ServerModel;
// ------------------------------------
// 게임 플레이 중 생성되는 체력 또는 광물 브릭에 대해 정의하는 스크립트입니다.
// 파일 관리의 편의를 위해 아래 클래스들을 하나의 스크립트로 정의하였습니다.
// ------------------------------------

/// <summary>
/// 게임 플레이 중 생성되는 체력 또는 광물 브릭에 대한 인터페이스
/// </summary>
public abstract class IPlayerBrick : IDataSource
{

    protected IPlayerBrick() { }

    /// <summary>
    /// The getter always reports the runtime class name, and the empty setter lets deserialization
    /// write the field without changing it.
    /// </summary>
    public string TypeName { get { return GetType().Name; } set { } }

    public int TID { get; protected set; }
    public int Index { get; protected set; }
	public int SpawnedTreasureBoxID { get; set; }
	public bool IsOpenedTreasureBox { get; set; }
}


/// <summary>
/// Restores the concrete brick class from the saved TypeName, since the base type is abstract.
/// </summary>
public class PlayerBrickConverter : JsonConverter
{
	public override bool CanConvert(Type objectType)
	{
		return objectType == typeof(IPlayerBrick);
	}

	public override bool CanWrite { get { return false; } }

	/// <summary>
	/// Any TypeName other than the ore or gas names is read back as PlayerObstacleBrick.
	/// </summary>
	public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
	{
		JObject jo = JObject.Load(reader);
		// These strings must match the class names exactly, because TypeName is written from
		// GetType().Name.
		if (jo["TypeName"].Value<string>() == "PlayerOreBrick")
		{
			return jo.ToObject<PlayerOreBrick>(serializer);
		}
		else if(jo["TypeName"].Value<string>() == "PlayerGasBrick")
		{
			return jo.ToObject<PlayerGasBrick>(serializer);
		}
		else
		{
			return jo.ToObject<PlayerObstacleBrick>(serializer);
		}
	}

	public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
	{
		serializer.Serialize(writer, value);
	}
}
