// Imported by MailRewardPanel and MultiplayerDivisionItem, which use nothing from it.
namespace AppCallGameEnum
{
}
