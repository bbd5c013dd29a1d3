namespace CrimsonLocalizator
{
}
