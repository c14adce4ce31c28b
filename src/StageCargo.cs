/*
 * Keeps the cargo view in step with the player's cargo. It loads the cargo image named in the
 * cargo data, shows the full marker, and picks a supply image from how full the load is. Start
 * draws the current state once and then redraws on four events. The loading handler takes the
 * cargo from the event sender, while the others reread GameApp.User.Cargo. The loaded cargo sprite
 * belongs to this component, which unloads it before loading a replacement and again in OnRelease.
 */
using UnityEngine;
using DorroNo;
using DG.Tweening;

public class StageCargo : XBehaviour
{
    public Sprite ImageMinSupply;

    public Sprite ImageMiddleSupply;

    public Sprite ImageMaxSupply;

    public UI2DSprite supply2D;

    public UI2DSprite cargo2D;

    public GameObject cargoMax;

    public void OnNotifyTapCargo()
    {
		SendEvent(2006);
    }

    protected void Start()
    {
        UpdateCargoImages(GameApp.User.Cargo);

        AddEventListener(4302, HandleCargoLoadingChanged);
        AddEventListener(4301, HandleCargoChanged);
        AddEventListener(5302, HandleCargoChanged);
        AddEventListener(5301, HandleCargoChanged);
    }

    protected override void OnRelease()
    {
        if (cargo2D.sprite2D != null)
        {
            ResourceManager.UnloadAsset(cargo2D.sprite2D);
            cargo2D.sprite2D = null;
        }
    }

    private string GetSpriteName(Sprite image)
    {
        if (image != null)
        {
            return image.name;
        }

        return "null";
    }

    private void ChangeSupplyImage(Sprite image)
    {
        // Skipping an unchanged sprite keeps each redraw from restarting the fade.
        if (supply2D.sprite2D == image)
        {
            return;
        }

        Lw.Debug("Change supply image. {0} -> {1}", GetSpriteName(supply2D.sprite2D), GetSpriteName(image));

        // Any fade still running on supply2D is cancelled before a new one starts, so an older
        // fade's OnComplete does not set a sprite after this one.
        supply2D.TweenCancel();
        if (supply2D.sprite2D != null)
        {
            // A visible sprite fades out over 0.25 s, then is swapped and fades back in. An empty
            // slot just takes the new sprite and fades in.
            supply2D.FadeOut(0.25f).OnComplete(() =>
            {
                supply2D.sprite2D = image;
                supply2D.FadeIn(0.25f);
            });
        }
        else
        {
            supply2D.sprite2D = image;
            supply2D.FadeIn(0.25f);
        }
    }

    string m_cargoImageName;

    void ChangeCargoImage(PlayerCargo cargo)
    {
        DataModel.CargoData data = FindData<DataModel.CargoData>(cargo.UsedCargoTID);
        // The cached name means the sprite is reloaded only when the image name changes. The name
        // is stored before the empty check, so an empty name is warned about once and then skipped
        // on later redraws.
        if (m_cargoImageName == data.ImageName)
        {
            return;
        }
        m_cargoImageName = data.ImageName;
        if (string.IsNullOrEmpty(m_cargoImageName))
        {
            Lw.Warning("{0}, Cargo image is null.", cargo.UsedCargoTID);
            return;
        }

        if (cargo2D.sprite2D != null)
        {
            ResourceManager.UnloadAsset(cargo2D.sprite2D);
            cargo2D.sprite2D = null;
        }
        cargo2D.sprite2D = ResourceManager.LoadSprite(m_cargoImageName);
    }

    void UpdateCargoImages(PlayerCargo cargo)
    {
        ChangeCargoImage(cargo);
        cargoMax.SetActive(cargo.IsFull());

        // The float cast avoids integer division. For example, 9 of 10 gives 0.9 (max image), 6 of
        // 10 gives 0.6 (middle), 2 of 10 gives 0.2 (min), and 0 of 10 clears the slot.
        float LoadingLevel = (float)cargo.LoadingSize / cargo.LoadingMaxSize;
        if (LoadingLevel >= 0.85f)
        {
            ChangeSupplyImage(ImageMaxSupply);
        }
        else if (LoadingLevel >= 0.5f)
        {
            ChangeSupplyImage(ImageMiddleSupply);
        }
        else if (LoadingLevel >= 0.1f)
        {
            ChangeSupplyImage(ImageMinSupply);
        }
        else
        {
            // Clearing goes around ChangeSupplyImage, so it is immediate, with no fade.
            supply2D.sprite2D = null;
        }
    }

    void HandleCargoLoadingChanged(object sender, GameEventArgs e)
    {
        var cargo = sender as PlayerCargo;
        UpdateCargoImages(cargo);
    }

    void HandleCargoChanged(object sender, GameEventArgs e)
    {
        UpdateCargoImages(GameApp.User.Cargo);
    }
}
