/*
 * Body posted to the dashboard: service id, subscriber phone and active flag.
 */
namespace QAMARI.DTO
{
    public class DashboardSubscriptionRequest
    {
        public string? SubscriberPhone {  get; set; }   
        public string? ServiceId {  get; set; }    
        public bool Status { get; set; }
    }
}
