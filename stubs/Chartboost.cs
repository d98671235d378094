// Stand-in for the Chartboost SDK, an ad service: the namespace that MyVehicleProp names, and nothing more.
namespace ChartboostSDK
{
	public class Chartboost { }
}
