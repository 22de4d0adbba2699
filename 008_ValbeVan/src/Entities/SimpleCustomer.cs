/*
 * Flattens customer, patient, guest, room and consultation records into one shape: id, code,
 * display name, loyalty and credit flags, and search tags. Each constructor maps one source type.
 * The room-based constructors make a credit, non-loyal customer and set RoomId. ToString returns
 * Name, so anything that formats the object shows the name.
 */
using ValbeVan.Data;

namespace ValbeVan.Entities
{
    public class SimpleCustomer
    {
        public SimpleCustomer() { }
        public SimpleCustomer(int id, string name)
        {
            Id = id;
            Name = name;
        }

        public SimpleCustomer(CustomerView customer)
        {
            Id = customer.Id;
            Code = customer.Code;
            Name = customer.FullName;
            IsLoyal = customer.IsLoyal;
            IsCredit = customer.IsCredit;
            Tags = customer.Tags;
        }

        /// <summary>
        /// Name comes from Description here, and this is the only customer-record constructor that
        /// copies RoomId.
        /// </summary>
        public SimpleCustomer(CustomerModel customer)
        {
            Id = customer.Id;
            Code = customer.Code;
            Name = customer.Description;
            IsLoyal = customer.IsLoyal;
            IsCredit = customer.IsCredit;
            Tags = customer.Tags;
            RoomId = customer.RoomId;
        }

        public SimpleCustomer(PatientView patient)
        {
            Id = patient.Id;
            Code = patient.Code;
            Name = patient.FullName;
            IsLoyal = patient.IsLoyal;
            IsCredit = patient.IsCredit;
            Tags = patient.Tags;
        }

        public SimpleCustomer(PatientModel patient)
        {
            Id = patient.Id;
            Code = patient.Code;
            Name = patient.FullName;
            IsLoyal = patient.IsLoyal;
            IsCredit = patient.IsCredit;
            Tags = patient.Tags;
        }

        public SimpleCustomer(GuestView patient)
        {
            Id = patient.Id;
            Code = patient.Code;
            Name = patient.FullName;
            IsLoyal = patient.IsLoyal;
            IsCredit = patient.IsCredit;
            Tags = patient.Tags;
        }

        /// <summary>
        /// Both room constructors use the record's Id both as Id and as RoomId.
        /// </summary>
        public SimpleCustomer(ReservedRoomView room)
        {
            Id = room.Id;
            Code = room.RoomCode;
            Name = room.Guest;
            IsLoyal = false;
            IsCredit = true;
            Tags = room.Tags;
            RoomId = room.Id;
        }

        /// <summary>
        /// This source gives no code, so Code is set to an empty string.
        /// </summary>
        public SimpleCustomer(CurrentReservation room)
        {
            Id = room.Id;
            Code = "";
            Name = room.Guest ;
            IsLoyal = false;
            IsCredit = true;
            Tags = room.Tags;
            RoomId = room.Id;
        }

        /// <summary>
        /// Id is the patient's id, while the consultation's own id goes to ConsultationId.
        /// </summary>
        public SimpleCustomer(ConsultationView model)
        {
            Id = model.PatientId;
            Code = model.Code;
            Name = model.FullName;
            IsLoyal = false;
            IsCredit = true;
            Tags = model.Tags;
            ConsultationId = model.Id;
        }

        /// <summary>
        /// IsLoyal is taken from Active here. Tags are built rather than copied: code "AB1" and
        /// name "Main Office" give "ab1 main office".
        /// </summary>
        public SimpleCustomer(Customer customer)
        {
            Id = customer.CustomerId;
            Code = customer.Code;
            Name = customer.FullName;
            IsLoyal = customer.Active;
            IsCredit = customer.IsCreditCustomer;
            Tags = string.Join(" ", customer.Code, customer.FullName).ToLower();
        }

        public int Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public bool IsLoyal { get; set; }
        public bool IsCredit { get; set; }
        public int RoomId { get; set; }
        public string Tags { get; set; }
        public int ConsultationId { get; set; }
        /// <summary>
        /// No constructor sets NoTax, so it stays false unless assigned.
        /// </summary>
        public bool NoTax { get; set; }
        public override string ToString()
        {
            return Name;
        }
    }
}
