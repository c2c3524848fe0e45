/*
 * One free time slot for a doctor on a chosen date.
 */
namespace GALRERIO.Models
{
    public class DoctorCalendar
    {
        public string AppointmentTime { get; set; }
    }
}
