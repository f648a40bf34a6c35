// package_type of the package table.
public enum PackageType
{
    Gold = 1,
    Diamond = 2,
    Energy = 3,
    Item = 4,
    Limited = 5
}
