/*
 * The member's available reward points, delivered as a string.
 */
namespace GALRERIO.Models
{
    public class MemberRewardPoint
    {
        public string AvailRewardPoint { get; set; }
    }
}
