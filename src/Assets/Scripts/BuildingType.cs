// One a building; "Buildings/" + name is the path of its Building asset, the order is its buildingIndex
public enum BuildingType {Apartment, House, Mansion}
