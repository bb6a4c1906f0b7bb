namespace TangentFramework.Soc
{
}
