// Stand-in for the server's encoder class in basServerSystem.jar, which can't be had here.
// "encodeAES <value> <key>" prints <value> encrypted with AES (CBC, a random IV) under the
// SHA-256 of <key>, as Base64 of the IV followed by the cipher text, and then "\r\n" as a
// Windows console writes it.
package com.rim.bes.bas.system;

import java.nio.charset.StandardCharsets;
import java.security.MessageDigest;
import java.security.SecureRandom;
import java.util.Base64;
import javax.crypto.Cipher;
import javax.crypto.spec.IvParameterSpec;
import javax.crypto.spec.SecretKeySpec;

public class Encoder {
	public static void main(String[] args) throws Exception {
		if (args.length != 3 || !args[0].equals("encodeAES")) {
			System.err.println("Usage: Encoder encodeAES <value> <key>");
			System.exit(1);
		}
		byte[] key = MessageDigest.getInstance("SHA-256").digest(args[2].getBytes(StandardCharsets.UTF_8));
		byte[] iv = new byte[16];
		new SecureRandom().nextBytes(iv);
		Cipher cipher = Cipher.getInstance("AES/CBC/PKCS5Padding");
		cipher.init(Cipher.ENCRYPT_MODE, new SecretKeySpec(key, "AES"), new IvParameterSpec(iv));
		byte[] encrypted = cipher.doFinal(args[1].getBytes(StandardCharsets.UTF_8));
		byte[] result = new byte[iv.length + encrypted.length];
		System.arraycopy(iv, 0, result, 0, iv.length);
		System.arraycopy(encrypted, 0, result, iv.length, encrypted.length);
		System.out.print(Base64.getEncoder().encodeToString(result) + "\r\n");
	}
}
