// Namespace of the old csv table reader; the activity screens import it but use nothing from it.
namespace BpCsv
{
}
