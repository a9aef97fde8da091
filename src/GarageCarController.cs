/*
 * Shows one car model in the garage and swaps it on demand. RevertBack reads the inventory's
 * current car, asks GarageManager for its view, loads its resources through AssetsLoader, and only
 * then calls PreviewCar and refreshes the top text, so the work runs in nested callbacks.
 * PreviewCar replaces the shown instance together with a cloned CarResources. The static Instance
 * is set in Awake and cleared in OnDestroy, and other garage scripts use it to reach the shown
 * car.
 */
using UnityEngine;

public class GarageCarController : MonoBehaviour
{
	public CarResources CarResources { get; private set; }
	public CarBuyableItemView currentCar;

	public Transform carsRoot;

	public static GarageCarController Instance { get; private set; }
	#region Monobehaviour
	void Awake()
	{
		Instance = this;
	}

	void Start () 
	{
		RevertBack();
	}

	protected virtual void OnDestroy()
	{
		Instance = null;
	}
	#endregion
	
	public void RevertBack()
	{
		CarBuyableItem currentCarItem = DataModel.Inventory.CurrentCar;
		string id = currentCarItem.id;
		GarageManager.Instance.GetCar(id, delegate(CarBuyableItemView car)
		{
			if (car != null)
			{
				AssetsLoader.Load(car.Id,  car.CarBuyableItem.prefabName, delegate(CarResources resources)
				{
					PreviewCar(car, currentCarItem, resources);
					GarageTopText.UpdateView(car);
				});
			}
			else
			{
				// Fallback when no view exists for the inventory car's id; the inventory car's
				// settings are still passed to PreviewCar, so they are applied to this fallback
				// model.
				string defaultCarId = "AStar";
				GarageManager.Instance.GetCar(defaultCarId, delegate(CarBuyableItemView defaultCar)
				{
					AssetsLoader.Load(defaultCar.Id, defaultCar.CarBuyableItem.prefabName, delegate(CarResources resources)
					{
                        PreviewCar(defaultCar, currentCarItem, resources);
						GarageTopText.UpdateView(defaultCar);
					});
				});
			}
		});
	}

	public void PreviewCar(CarBuyableItemView prefab, CarResources resourcesPrefab)
	{
		// Previewing a car with the same id as the one shown does nothing, so the existing
		// instance and its resources are kept.
		if (prefab == null || (currentCar != null && (currentCar.BuyableItem.id == prefab.BuyableItem.id)))
			return;

		DestroyCurrentCar();

		currentCar = MonoBehaviourExt.Instantiate<CarBuyableItemView>(prefab);
		currentCar.SetParent(carsRoot, MonoBehaviourExt.ParentType.NoRotation);
		CarResources = Instantiate(resourcesPrefab) as CarResources;
		currentCar.carResources = CarResources;
		CarResources.SetParentAndReset(currentCar.transform);
	}

    public void PreviewCar(CarBuyableItemView prefab, CarBuyableItem carSetting, CarResources resourcesPrefab)
    {
        // If the call above returned early because the same car is shown, the settings below still
        // go to the existing instance.
        PreviewCar(prefab, resourcesPrefab);
        if (carSetting == null)
            return;

        currentCar.CarBuyableItem = carSetting;
        carSetting.Preview(currentCar.carResources);
    }

	public void DestroyCurrentCar()
	{
		if (currentCar == null)
			return;

		Destroy(currentCar.gameObject);
		// Only the property is cleared here; PreviewCar assigns a new currentCar right after
		// calling this.
		CarResources = null;
	}
}
