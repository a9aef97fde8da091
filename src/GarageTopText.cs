/*
 * Fills the garage header for a car with its upper-cased name, a tier colour and "T" label taken
 * from its rank, and one number summed from its stats. The static methods act on the single
 * instance registered in Awake, and UpdateView ignores null items and items that are not cars.
 */
using UnityEngine;

public class GarageTopText : MonoBehaviour {	
	[SerializeField] private UILabel carLabel;
	private static GarageTopText instance;
	
	public Color[] tierColors;
	public UILabel tierLabel;
	public UILabel carParamsLabel;
	public UITexture tierTexture;
	
	private void Awake()
	{
		instance = this;
	}

	private void OnDestroy()
	{
		instance = null;
	}

	public static void UpdateView(BuyableItemView item)
	{
		if (item == null)
			return;

		if (item.BuyableItem.itemType != BuyableItemType.Car)
			return;

		instance.carLabel.text = item.label.ToUpper();
		
		Inventory inventory = DataModel.Inventory;
		// An owned car is read from the inventory, so its own stored values are shown instead of
		// the shop item's.
		CarBuyableItem car = inventory.IsCarInInventory(item.Id) ? inventory.GetCar(item.Id) : item.BuyableItem as CarBuyableItem;
		// Rank 1 selects tierColors[0], so rank must lie between 1 and the array length.
		instance.tierTexture.color = instance.tierColors[car.rank - 1];
		instance.tierLabel.text = "T" + car.rank;

		instance.UpdateStats(car.MaxSpeed, car.Acceleration, car.Transmission, car.Brakes, car.Health, car.rank);
	}

	public void UpdateStats(float maxSpeed, float acceleration, float transmission, float brakes, float health, int rank)
	{
		// Each term is truncated separately: speed 200, acceleration 0.5, transmission 0.25,
		// health 90, brakes 0.5 and rank 3 give 300 + 5 + 2 + 30 + 10 + 9 = 356.
		int i = (int)(acceleration * 10) + (int)(transmission * 10) + (int)(maxSpeed * 1.5f) +
						(int)(health / 3) + (int)(brakes * 20) + rank * rank;
		carParamsLabel.text = i.ToString();
	}

	public static void RevertView()
	{
		CarBuyableItem currentCar = DataModel.Inventory.CurrentCar;
		GarageManager.Instance.GetCar(currentCar.id, UpdateView);
	}
}
