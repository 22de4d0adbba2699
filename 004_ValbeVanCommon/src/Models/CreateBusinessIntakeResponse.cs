/*
 * Request and response shapes for creating a business intake and for starting or resending its
 * verification. String members default to empty strings, and the duplicate list and nested intake
 * request default to new instances, so a freshly built object holds no null references until a
 * caller assigns one.
 */
using System.Collections.Generic;
using System;

namespace ValbeVan.Common.Models
{
    public class CreateBusinessIntakeResponse
    {
        public string BusinessId { get; set; } = string.Empty;

        public string BusinessCode { get; set; } = string.Empty;

        public bool Created { get; set; }

        public bool NotificationSent { get; set; }

        public List<BusinessDuplicateMatchResponse> DuplicateMatches { get; set; } = new List<BusinessDuplicateMatchResponse>();
    }

    public class StartBusinessIntakeVerificationRequest
    {
        public CreateBusinessIntakeRequest Intake { get; set; } = new CreateBusinessIntakeRequest();
    }

    public class BusinessIntakeVerificationResponse
    {
        public string SessionToken { get; set; } = string.Empty;

        public DateTime ExpiresAt { get; set; }

        public int ResendCooldownSeconds { get; set; }

        public bool AlreadyRegistered { get; set; }
    }

    public class ResendBusinessIntakeVerificationRequest
    {
        public string SessionToken { get; set; } = string.Empty;

        public string Email { get; set; } = string.Empty;
    }
}
