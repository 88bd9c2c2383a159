/*
 * Declares the protobuf-net enum contracts for result codes, training options and a version
 * triple. Each member carries a ProtoEnum attribute whose Name and Value repeat the C# name and
 * value. This keeps the schema name and the wire number tied to the member the code compares
 * against. Renumbering a member changes what is written on the wire, so a peer built from the old
 * numbers would read a different member or an undefined number.
 */
using System;
using ProtoBuf;

namespace Beltefen
{

    /// <summary>
    /// S_OK is the only S_ member, and every other member uses the E_ prefix. Codes are grouped
    /// into blocks starting at multiples of ten, one block per feature prefix: 50 for coins, items
    /// and bag, 70 training, 80 slave list, 90 job change, 100 mining, 110 making, 120 treat and
    /// cure, 130 bury, 140 arena, 150 exchange code, 160 friend, 170 sign-in, 180 shop, 190
    /// activity and 200 order. Numbers in the gaps, such as 2 or 60, are not members, so
    /// Enum.IsDefined returns false for them.
    /// </summary>
    [ProtoContract(Name = @"Result")]
    public enum Result
    {
        
        /// <summary>
        /// Because S_OK is 0, it is also default(Result). A Result that was never assigned
        /// therefore reads as success, and code that must tell an unset result from a real success
        /// cannot rely on this value alone.
        /// </summary>
        [ProtoEnum(Name = @"S_OK", Value = 0)]
        S_OK = 0,
        
        /// <summary>
        /// E_ERROR is the only code below 50 besides S_OK, and it names no feature.
        /// </summary>
        [ProtoEnum(Name = @"E_ERROR", Value = 1)]
        E_ERROR = 1,
        
        [ProtoEnum(Name = @"E_COIN_NOT_ENOUGH", Value = 50)]
        E_COIN_NOT_ENOUGH = 50,
        
        [ProtoEnum(Name = @"E_GLADIATUS_NOT_EXIST", Value = 51)]
        E_GLADIATUS_NOT_EXIST = 51,
        
        [ProtoEnum(Name = @"E_ITEM_NOT_ENOUGH", Value = 52)]
        E_ITEM_NOT_ENOUGH = 52,
        
        [ProtoEnum(Name = @"E_GLADIATUS_NOT_REST", Value = 53)]
        E_GLADIATUS_NOT_REST = 53,
        
        [ProtoEnum(Name = @"E_INVALID_PARAM", Value = 54)]
        E_INVALID_PARAM = 54,
        
        [ProtoEnum(Name = @"E_ITEM_CAN_NOT_USE", Value = 55)]
        E_ITEM_CAN_NOT_USE = 55,
        
        [ProtoEnum(Name = @"E_GLADIATUS_FULL", Value = 56)]
        E_GLADIATUS_FULL = 56,
        
        [ProtoEnum(Name = @"E_BAG_FULL", Value = 57)]
        E_BAG_FULL = 57,
        
        [ProtoEnum(Name = @"E_CHARGE_FAILED", Value = 58)]
        E_CHARGE_FAILED = 58,
        
        [ProtoEnum(Name = @"E_DIAMONDS_NOT_ENOUGH", Value = 59)]
        E_DIAMONDS_NOT_ENOUGH = 59,
        
        /// <summary>
        /// Codes 70 to 73 cover a trainee or trainer that is missing or of the wrong type. They are
        /// a separate numbering from TrainType below, whose values run 0 to 4.
        /// </summary>
        [ProtoEnum(Name = @"E_TRAIN_GLAD_NOT_EXIST", Value = 70)]
        E_TRAIN_GLAD_NOT_EXIST = 70,
        
        [ProtoEnum(Name = @"E_TRAIN_GLAD_TYPE_INVALID", Value = 71)]
        E_TRAIN_GLAD_TYPE_INVALID = 71,
        
        [ProtoEnum(Name = @"E_TRAIN_TRAINER_NOT_EXIST", Value = 72)]
        E_TRAIN_TRAINER_NOT_EXIST = 72,
        
        [ProtoEnum(Name = @"E_TRAIN_TRAINER_TYPE_INVALID", Value = 73)]
        E_TRAIN_TRAINER_TYPE_INVALID = 73,
        
        [ProtoEnum(Name = @"E_SLAVE_LIST_INDEX_INVALID", Value = 80)]
        E_SLAVE_LIST_INDEX_INVALID = 80,
        
        [ProtoEnum(Name = @"E_JOB_CHANGE_SAME", Value = 90)]
        E_JOB_CHANGE_SAME = 90,
        
        [ProtoEnum(Name = @"E_JOB_CHANGE_WITH_EQUIP", Value = 91)]
        E_JOB_CHANGE_WITH_EQUIP = 91,
        
        /// <summary>
        /// Mining uses 100 to 104 and making uses 110 to 114, each with its own already-doing and
        /// not-doing codes. A check must return the code from its own block even though the names
        /// are parallel.
        /// </summary>
        [ProtoEnum(Name = @"E_MINING_POINT_NOT_EXIST", Value = 100)]
        E_MINING_POINT_NOT_EXIST = 100,
        
        [ProtoEnum(Name = @"E_MINING_SLAVE_NOT_ENOUGH", Value = 101)]
        E_MINING_SLAVE_NOT_ENOUGH = 101,
        
        [ProtoEnum(Name = @"E_MINING_ALREADY_DOING", Value = 102)]
        E_MINING_ALREADY_DOING = 102,
        
        [ProtoEnum(Name = @"E_MINING_POINT_NOT_DOING", Value = 103)]
        E_MINING_POINT_NOT_DOING = 103,
        
        [ProtoEnum(Name = @"E_MINING_POINT_NOT_DONE", Value = 104)]
        E_MINING_POINT_NOT_DONE = 104,
        
        [ProtoEnum(Name = @"E_MAKING_MAKER_NOT_EXIST", Value = 110)]
        E_MAKING_MAKER_NOT_EXIST = 110,
        
        [ProtoEnum(Name = @"E_MAKING_MAKER_TYPE_INVALID", Value = 111)]
        E_MAKING_MAKER_TYPE_INVALID = 111,
        
        [ProtoEnum(Name = @"E_MAKING_ALREADY_DOING", Value = 112)]
        E_MAKING_ALREADY_DOING = 112,
        
        [ProtoEnum(Name = @"E_MAKING_PROF_NOT_ENOUGH", Value = 113)]
        E_MAKING_PROF_NOT_ENOUGH = 113,
        
        [ProtoEnum(Name = @"E_MAKING_NOT_DOING", Value = 114)]
        E_MAKING_NOT_DOING = 114,
        
        [ProtoEnum(Name = @"E_TREAT_STATE_ERROR", Value = 120)]
        E_TREAT_STATE_ERROR = 120,
        
        [ProtoEnum(Name = @"E_CURED_STATE_ERROR", Value = 121)]
        E_CURED_STATE_ERROR = 121,
        
        [ProtoEnum(Name = @"E_INVALID_TREAT_ITEM", Value = 122)]
        E_INVALID_TREAT_ITEM = 122,
        
        [ProtoEnum(Name = @"E_BURY_STATE_ERROR", Value = 130)]
        E_BURY_STATE_ERROR = 130,
        
        /// <summary>
        /// The arena block runs from 140 to 147. Value 147 is the last arena slot that is used,
        /// leaving 148 and 149 free before the exchange-code block at 150.
        /// </summary>
        [ProtoEnum(Name = @"E_ARENA_FAILED", Value = 140)]
        E_ARENA_FAILED = 140,
        
        [ProtoEnum(Name = @"E_ARENA_CLOSED", Value = 141)]
        E_ARENA_CLOSED = 141,
        
        [ProtoEnum(Name = @"E_ARENA_ENEMY_NOT_EXIST", Value = 142)]
        E_ARENA_ENEMY_NOT_EXIST = 142,
        
        [ProtoEnum(Name = @"E_ARENA_TEAM_EMPTY", Value = 143)]
        E_ARENA_TEAM_EMPTY = 143,
        
        [ProtoEnum(Name = @"E_ARENA_TARGET_INVALID", Value = 144)]
        E_ARENA_TARGET_INVALID = 144,
        
        [ProtoEnum(Name = @"E_ARENA_BOSS_DONE", Value = 145)]
        E_ARENA_BOSS_DONE = 145,
        
        [ProtoEnum(Name = @"E_ARENA_BOSS_CLOSED", Value = 146)]
        E_ARENA_BOSS_CLOSED = 146,
        
        /// <summary>
        /// The old arena's reward must be claimed before a new challenge.
        /// </summary>
        [ProtoEnum(Name = @"E_ARENA_REWARD_NOT_CLAIMED", Value = 147)]
        E_ARENA_REWARD_NOT_CLAIMED = 147,
        
        [ProtoEnum(Name = @"E_EXCHANGE_CODE_INVALID", Value = 150)]
        E_EXCHANGE_CODE_INVALID = 150,
        
        [ProtoEnum(Name = @"E_EXCHANGE_CODE_EXPIRED", Value = 151)]
        E_EXCHANGE_CODE_EXPIRED = 151,
        
        /// <summary>
        /// Friend codes fill 160 through 168 without a gap, which leaves a single free number, 169,
        /// before sign-in starts at 170.
        /// </summary>
        [ProtoEnum(Name = @"E_FRIEND_OP_FAILED", Value = 160)]
        E_FRIEND_OP_FAILED = 160,
        
        [ProtoEnum(Name = @"E_FRIEND_LIST_FULL", Value = 161)]
        E_FRIEND_LIST_FULL = 161,
        
        [ProtoEnum(Name = @"E_FRIEND_LIST_TARGET_FULL", Value = 162)]
        E_FRIEND_LIST_TARGET_FULL = 162,
        
        [ProtoEnum(Name = @"E_FRIEND_JOIN_NOT_REQUEST", Value = 163)]
        E_FRIEND_JOIN_NOT_REQUEST = 163,
        
        [ProtoEnum(Name = @"E_FRIEND_ALREADY_BUY", Value = 164)]
        E_FRIEND_ALREADY_BUY = 164,
        
        [ProtoEnum(Name = @"E_FRIEND_NOT_FRIEND", Value = 165)]
        E_FRIEND_NOT_FRIEND = 165,
        
        [ProtoEnum(Name = @"E_FRIEND_SLAVE_FULL", Value = 166)]
        E_FRIEND_SLAVE_FULL = 166,
        
        [ProtoEnum(Name = @"E_FRIEND_NOT_SLAVE", Value = 167)]
        E_FRIEND_NOT_SLAVE = 167,
        
        [ProtoEnum(Name = @"E_FRIEND_BUY_LOCKED", Value = 168)]
        E_FRIEND_BUY_LOCKED = 168,
        
        /// <summary>
        /// Today's sign-in was already taken; the reply still carries the roll to show.
        /// </summary>
        [ProtoEnum(Name = @"E_SIGNIN_COMPLETED", Value = 170)]
        E_SIGNIN_COMPLETED = 170,
        
        [ProtoEnum(Name = @"E_SHOP_PROMOTION_END", Value = 180)]
        E_SHOP_PROMOTION_END = 180,
        
        [ProtoEnum(Name = @"E_SHOP_INVALID_COUNT", Value = 181)]
        E_SHOP_INVALID_COUNT = 181,
        
        [ProtoEnum(Name = @"E_ACTIVITY_CLOSED", Value = 190)]
        E_ACTIVITY_CLOSED = 190,
        
        [ProtoEnum(Name = @"E_ACTIVITY_NOT_DONE", Value = 191)]
        E_ACTIVITY_NOT_DONE = 191,
        
        [ProtoEnum(Name = @"E_ORDER_CREATE_FAILED", Value = 200)]
        E_ORDER_CREATE_FAILED = 200,
        
        [ProtoEnum(Name = @"E_ORDER_ITEM_NOT_EXIST", Value = 201)]
        E_ORDER_ITEM_NOT_EXIST = 201,
        
        [ProtoEnum(Name = @"E_ORDER_ITEM_NOT_SELL", Value = 202)]
        E_ORDER_ITEM_NOT_SELL = 202,
        
        [ProtoEnum(Name = @"E_ORDER_CHARGE_NOT_EXIST", Value = 203)]
        E_ORDER_CHARGE_NOT_EXIST = 203,
        
        [ProtoEnum(Name = @"E_ORDER_CHARGE_NOT_PAYED", Value = 204)]
        E_ORDER_CHARGE_NOT_PAYED = 204,
        
        [ProtoEnum(Name = @"E_ORDER_CHARGE_PAY_FAILED", Value = 205)]
        E_ORDER_CHARGE_PAY_FAILED = 205,
        
        [ProtoEnum(Name = @"E_ORDER_CHARGE_CHARGED", Value = 206)]
        E_ORDER_CHARGE_CHARGED = 206,
        
        [ProtoEnum(Name = @"E_ORDER_CHANGED", Value = 207)]
        E_ORDER_CHANGED = 207,
        
        [ProtoEnum(Name = @"E_ORDER_ITEM_NOT_RMB", Value = 208)]
        E_ORDER_ITEM_NOT_RMB = 208,
        
        /// <summary>
        /// E_ORDER_PLACED at 209 is the highest value and closes the enum with no trailing comma. A
        /// code appended after it needs a comma added here and a new number, because peers decode
        /// by number.
        /// </summary>
        [ProtoEnum(Name = @"E_ORDER_PLACED", Value = 209)]
        E_ORDER_PLACED = 209
    }

    /// <summary>
    /// Values run 0 to 4 in declaration order and are positions, not the numbers written in the
    /// names. For example, TRAIN_12H has value 4, so anything keyed on that number must map from
    /// the member rather than use its value.
    /// </summary>
    [ProtoContract(Name = @"TrainType")]
    public enum TrainType
    {
        
        [ProtoEnum(Name = @"TRAIN_2H", Value = 0)]
        TRAIN_2H = 0,
        
        [ProtoEnum(Name = @"TRAIN_4H", Value = 1)]
        TRAIN_4H = 1,
        
        [ProtoEnum(Name = @"TRAIN_6H", Value = 2)]
        TRAIN_6H = 2,
        
        [ProtoEnum(Name = @"TRAIN_8H", Value = 3)]
        TRAIN_8H = 3,
        
        /// <summary>
        /// Adding an option after TRAIN_12H would take value 5. Inserting one earlier with
        /// renumbering would shift the meaning of every later value already stored or sent.
        /// </summary>
        [ProtoEnum(Name = @"TRAIN_12H", Value = 4)]
        TRAIN_12H = 4
    }

    /// <summary>
    /// A version triple held as enum members rather than constants, so reading it means casting
    /// each member to int. For example, (int)Version.MAJOR is 1 and (int)Version.PATCH is 35.
    /// </summary>
    [ProtoContract(Name = @"Version")]
    public enum Version
    {
        
        [ProtoEnum(Name = @"MAJOR", Value = 1)]
        MAJOR = 1,
        
        /// <summary>
        /// MINOR is declared second but has value 0, so default(Version) is MINOR, not MAJOR. The
        /// three values must stay distinct, or two members would alias the same number.
        /// </summary>
        [ProtoEnum(Name = @"MINOR", Value = 0)]
        MINOR = 0,
        
        /// <summary>
        /// Changing the patch number means editing both the ProtoEnum Value and the member value.
        /// If the two differ, the number on the wire no longer matches the one C# code compares
        /// against.
        /// </summary>
        [ProtoEnum(Name = @"PATCH", Value = 35)]
        PATCH = 35
    }
}
