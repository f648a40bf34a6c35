// Namespace of the generated config classes; MessageInfoArgBase.cs imports it but uses nothing from it.
namespace DataConfig
{
}
