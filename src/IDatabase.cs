/*
 * Contract for types that report a size and write or read themselves through binary coders.
 */
using UnityEngine;

public interface IDatabase {
    uint GetSize();
    bool Encode(BinaryEncoder encoder);
    bool Decode(BinaryDecoder decoder);
}
